// Stand-in for Google Cloud IAM administration (Google.Cloud.Iam.Admin.V1), a cloud service these
// machines cannot reach: the members the program calls. The service accounts of the projects and
// their keys live in memory for the life of the process. A new key is a fresh RSA key, handed out
// as the service account key file (JSON) that GoogleCredential reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Google.Api.Gax.ResourceNames;
using Google.Apis.Auth.OAuth2;
using Google.Protobuf;
using Google.Protobuf.Collections;
using Newtonsoft.Json;

namespace Google.Cloud.Iam.Admin.V1
{
    public enum ServiceAccountPrivateKeyType { TypeUnspecified, TypePkcs12File, TypeGoogleCredentialsFile }

    public enum ServiceAccountKeyAlgorithm { KeyAlgUnspecified, KeyAlgRsa1024, KeyAlgRsa2048 }

    public sealed class IAMClientBuilder
    {
        public GoogleCredential GoogleCredential { get; set; }

        public Task<IAMClient> BuildAsync() => Task.FromResult(new IAMClient());
    }

    public sealed class IAMClient
    {
        private static readonly List<ServiceAccount> Accounts = new List<ServiceAccount>();
        private static readonly List<ServiceAccountKey> Keys = new List<ServiceAccountKey>();

        public IEnumerable<ServiceAccount> ListServiceAccounts(ProjectName name)
        {
            lock (Accounts)
                return Accounts.Where(Account => Account.Name.StartsWith($"projects/{name.ProjectId}/")).ToList();
        }

        public Task<ServiceAccount> CreateServiceAccountAsync(ProjectName name, string accountId, ServiceAccount serviceAccount)
        {
            var Email = $"{accountId}@{name.ProjectId}.iam.gserviceaccount.com";
            lock (Accounts)
            {
                if (Accounts.Any(Account => Account.Email == Email))
                    throw new InvalidOperationException($"Service account {Email} already exists");
                serviceAccount.Name = $"projects/{name.ProjectId}/serviceAccounts/{Email}";
                serviceAccount.Email = Email;
                serviceAccount.ProjectId = name.ProjectId;
                Accounts.Add(serviceAccount);
            }
            return Task.FromResult(serviceAccount);
        }

        public Task<ListServiceAccountKeysResponse> ListServiceAccountKeysAsync(ServiceAccountName name, IEnumerable<ListServiceAccountKeysRequest.Types.KeyType> keyTypes)
        {
            var Response = new ListServiceAccountKeysResponse();
            lock (Keys)
                Response.Keys.Add(Keys.Where(Key => Key.Name.StartsWith(name + "/keys/") && (!keyTypes.Any() || keyTypes.Contains(Key.KeyType))));
            return Task.FromResult(Response);
        }

        public Task DeleteServiceAccountKeyAsync(KeyName name)
        {
            lock (Keys)
                if (Keys.RemoveAll(Key => Key.Name == name.ToString()) == 0)
                    throw new KeyNotFoundException($"Key {name} not found");
            return Task.CompletedTask;
        }

        public Task<ServiceAccountKey> CreateServiceAccountKeyAsync(ServiceAccountName name, ServiceAccountPrivateKeyType privateKeyType, ServiceAccountKeyAlgorithm keyAlgorithm)
        {
            ServiceAccount Account;
            lock (Accounts)
                Account = Accounts.FirstOrDefault(Entry => Entry.Name == name.ToString()) ?? throw new KeyNotFoundException($"Service account {name} not found");
            var Id = Guid.NewGuid().ToString("N");
            string Pem;
            using (var Rsa = new RSACryptoServiceProvider(keyAlgorithm == ServiceAccountKeyAlgorithm.KeyAlgRsa1024 ? 1024 : 2048))
                Pem = "-----BEGIN PRIVATE KEY-----\n" + Convert.ToBase64String(Pkcs8(Rsa.ExportParameters(true)), Base64FormattingOptions.InsertLineBreaks) + "\n-----END PRIVATE KEY-----\n";
            var File = JsonConvert.SerializeObject(new Dictionary<string, string>
            {
                ["type"] = "service_account",
                ["project_id"] = Account.ProjectId,
                ["private_key_id"] = Id,
                ["private_key"] = Pem,
                ["client_email"] = Account.Email,
                ["token_uri"] = "https://oauth2.googleapis.com/token",
            });
            var Key = new ServiceAccountKey { Name = $"{name}/keys/{Id}", KeyType = ListServiceAccountKeysRequest.Types.KeyType.UserManaged, PrivateKeyData = ByteString.CopyFrom(Encoding.UTF8.GetBytes(File)) };
            lock (Keys)
                Keys.Add(Key);
            return Task.FromResult(Key);
        }

        /// <summary>The private key in PKCS #8 (DER): the RSA private key wrapped with its algorithm.</summary>
        private static byte[] Pkcs8(RSAParameters Key)
        {
            var RsaKey = Der(0x30, new[] { new byte[1], Key.Modulus, Key.Exponent, Key.D, Key.P, Key.Q, Key.DP, Key.DQ, Key.InverseQ }.Select(Integer).ToArray());
            var Algorithm = Der(0x30, Der(0x06, new byte[] { 0x2A, 0x86, 0x48, 0x86, 0xF7, 0x0D, 0x01, 0x01, 0x01 }), Der(0x05));
            return Der(0x30, Integer(new byte[1]), Algorithm, Der(0x04, RsaKey));
        }

        private static byte[] Integer(byte[] Value) => Der(0x02, Value[0] >= 0x80 ? new byte[1].Concat(Value).ToArray() : Value);

        private static byte[] Der(byte Tag, params byte[][] Parts)
        {
            var Content = Parts.SelectMany(Part => Part).ToArray();
            var Length = Content.Length < 0x80 ? new[] { (byte)Content.Length }
                : Content.Length < 0x100 ? new byte[] { 0x81, (byte)Content.Length }
                : new byte[] { 0x82, (byte)(Content.Length >> 8), (byte)Content.Length };
            return new[] { Tag }.Concat(Length).Concat(Content).ToArray();
        }
    }

    public sealed class ServiceAccount
    {
        public string Name { get; set; } = string.Empty;
        public string ProjectId { get; set; }
        public string Email { get; set; }
        public string DisplayName { get; set; }
        public string Description { get; set; }
        public ServiceAccountName ServiceAccountName => new ServiceAccountName(Name);
    }

    public sealed class ServiceAccountName
    {
        private readonly string Name;

        public ServiceAccountName(string Name) => this.Name = Name;

        public override string ToString() => Name;
    }

    public sealed class KeyName
    {
        private readonly string Name;

        public KeyName(string Name) => this.Name = Name;

        public override string ToString() => Name;
    }

    public sealed class ListServiceAccountKeysRequest
    {
        public static class Types
        {
            public enum KeyType { Unspecified, UserManaged, SystemManaged }
        }
    }

    public sealed class ListServiceAccountKeysResponse
    {
        public RepeatedField<ServiceAccountKey> Keys { get; } = new RepeatedField<ServiceAccountKey>();
    }

    public sealed class ServiceAccountKey
    {
        public string Name { get; set; }
        public KeyName KeyName => new KeyName(Name);
        public ListServiceAccountKeysRequest.Types.KeyType KeyType { get; set; }
        public ByteString PrivateKeyData { get; set; }
    }
}
