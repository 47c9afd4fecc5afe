using System;
using System.Security.Cryptography;
using PriviTro.Zip.Checksums;

namespace PriviTro.Zip.Encryption
{
	/// <summary>
	/// Defines a PKZIP 2.0 class to use for crypto transformation the algorithm ie its keys are cachable classes.
	/// </summary>
	public abstract class PkzipClassic : SymmetricAlgorithm 
	{
		/// <summary>
		/// Generates a key to use for initializing a cipher.
		/// </summary>
		/// <param name="seed">Seed data of arbitary length.</param>
		/// <returns>Returns a useable key.</returns>
		public static byte[] GenerateKeys(byte[] seed) 
		{
			// Null and empty seeds are rejected. An empty seed would otherwise return the starting
			// keys unchanged.
			if (seed == null) {
				throw new ArgumentNullException("seed");
			}
			
			if (seed.Length == 0) {
				throw new ArgumentException("Length is zero", "seed");
			}

			uint[] newKeys = new uint[] {
		      0x12345678, 
		      0x23456789, 
		      0x34567890
		    };
		
		    for (int i = 0; i < seed.Length; ++i) {
		     newKeys[0] = Crc32.ComputeCrc32(newKeys[0], seed[i]);
		     newKeys[1] = newKeys[1] + (byte)newKeys[0];
		     // Relies on uint arithmetic wrapping mod 2^32. A checked context would throw
		     // OverflowException.
		     newKeys[1] = newKeys[1] * 134775813 + 1;
		     newKeys[2] = Crc32.ComputeCrc32(newKeys[2], (byte)(newKeys[1] >> 24));
		    }
		    
		    // Each key is written little-endian, key 0 first. For example, 0x12345678 gives the
		    // bytes 78 56 34 12.
		    return new byte[12] {
		      (byte)(newKeys[0] & 0xff), 
		      (byte)((newKeys[0] >> 8) & 0xff), 
		      (byte)((newKeys[0] >> 16) & 0xff), 
		      (byte)((newKeys[0] >> 24) & 0xff), 
		      (byte)(newKeys[1] & 0xff), 
		      (byte)((newKeys[1] >> 8) & 0xff), 
		      (byte)((newKeys[1] >> 16) & 0xff), 
		      (byte)((newKeys[1] >> 24) & 0xff), 
		      (byte)(newKeys[2] & 0xff), 
		      (byte)((newKeys[2] >> 8) & 0xff), 
		      (byte)((newKeys[2] >> 16) & 0xff), 
		      (byte)((newKeys[2] >> 24) & 0xff), 
		    };
		}
	}
}
