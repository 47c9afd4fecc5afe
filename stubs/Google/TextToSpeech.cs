// Stand-in for Google Cloud Text-to-Speech (Google.Cloud.TextToSpeech.V1), a cloud service these
// machines cannot reach: the members the program calls. The voices are a small list; a synthesis
// gives 16-bit linear PCM in a WAV file at the asked sample rate, a short tone for each letter or
// digit and silence for the rest, so the audio's length follows the text and the speaking rate,
// its tone the pitch and its loudness the volume gain. The text spoken is kept in the file's LIST
// INFO chunk, where the speech recognition stand-in finds it.
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Google.Apis.Auth.OAuth2;
using Google.Protobuf;
using Google.Protobuf.Collections;

namespace Google.Cloud.TextToSpeech.V1
{
    public enum SsmlVoiceGender { Unspecified, Male, Female, Neutral }

    public enum AudioEncoding { Unspecified, Linear16 }

    public sealed class TextToSpeechClientBuilder
    {
        public GoogleCredential GoogleCredential { get; set; }

        public TextToSpeechClient Build() => new TextToSpeechClient();
    }

    public sealed class TextToSpeechClient
    {
        /// <summary>Milliseconds of audio for each character at a speaking rate of 1.</summary>
        private const int CharacterMilliseconds = 60;

        private static readonly Voice[] Voices =
        {
            new Voice("de-DE", "de-DE-Standard-A", SsmlVoiceGender.Female, 24000),
            new Voice("de-DE", "de-DE-Wavenet-B", SsmlVoiceGender.Male, 24000),
            new Voice("en-US", "en-US-Neural2-C", SsmlVoiceGender.Female, 24000),
            new Voice("en-GB", "en-GB-Standard-B", SsmlVoiceGender.Male, 24000),
            new Voice("fr-FR", "fr-FR-Standard-A", SsmlVoiceGender.Female, 24000),
        };

        public ListVoicesResponse ListVoices(ListVoicesRequest request)
        {
            var Response = new ListVoicesResponse();
            Response.Voices.Add(Voices);
            return Response;
        }

        public SynthesizeSpeechResponse SynthesizeSpeech(SynthesizeSpeechRequest request)
        {
            var Voice = Voices.FirstOrDefault(Entry => Entry.Name == request.Voice.Name && Entry.LanguageCodes.Contains(request.Voice.LanguageCode));
            if (Voice == null)
                throw new ArgumentException($"Voice '{request.Voice.Name}' does not exist for language '{request.Voice.LanguageCode}'");
            var Text = request.Input.Ssml != string.Empty ? Regex.Replace(request.Input.Ssml, "<[^>]*>", string.Empty) : request.Input.Text;
            if (string.IsNullOrWhiteSpace(Text))
                throw new ArgumentException("The input holds no text");
            if (Math.Abs(request.AudioConfig.Pitch) > 20)
                throw new ArgumentException("The pitch lies outside -20 to 20 semitones");

            var Rate = request.AudioConfig.SampleRateHertz;
            var SamplesPerCharacter = (int)(Rate * CharacterMilliseconds / 1000 / request.AudioConfig.SpeakingRate);
            var Frequency = 220 * Math.Pow(2, request.AudioConfig.Pitch / 12);
            var Amplitude = 8000 * Math.Pow(10, request.AudioConfig.VolumeGainDb / 20);
            var Samples = new MemoryStream();
            var Writer = new BinaryWriter(Samples);
            foreach (var Character in Text)
                for (var Sample = 0; Sample < SamplesPerCharacter; Sample++)
                    Writer.Write(char.IsLetterOrDigit(Character) ? (short)(Amplitude * Math.Sin(2 * Math.PI * Frequency * Sample / Rate)) : (short)0);

            var Info = Encoding.UTF8.GetBytes(Text + "\0");
            var File = new MemoryStream();
            var Wave = new BinaryWriter(File);
            Wave.Write(Encoding.ASCII.GetBytes("RIFF"));
            Wave.Write((int)(4 + 8 + 16 + 8 + Samples.Length + 8 + 4 + 8 + Info.Length));
            Wave.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
            Wave.Write(16);
            Wave.Write((short)1);
            Wave.Write((short)1);
            Wave.Write(Rate);
            Wave.Write(Rate * 2);
            Wave.Write((short)2);
            Wave.Write((short)16);
            Wave.Write(Encoding.ASCII.GetBytes("data"));
            Wave.Write((int)Samples.Length);
            Wave.Write(Samples.ToArray());
            Wave.Write(Encoding.ASCII.GetBytes("LIST"));
            Wave.Write(4 + 8 + Info.Length);
            Wave.Write(Encoding.ASCII.GetBytes("INFOICMT"));
            Wave.Write(Info.Length);
            Wave.Write(Info);
            return new SynthesizeSpeechResponse { AudioContent = ByteString.CopyFrom(File.ToArray()) };
        }
    }

    public sealed class ListVoicesRequest
    {
    }

    public sealed class ListVoicesResponse
    {
        public RepeatedField<Voice> Voices { get; } = new RepeatedField<Voice>();
    }

    public sealed class Voice
    {
        public Voice(string LanguageCode, string Name, SsmlVoiceGender Gender, int SampleRate)
        {
            LanguageCodes.Add(LanguageCode);
            this.Name = Name;
            SsmlGender = Gender;
            NaturalSampleRateHertz = SampleRate;
        }

        public RepeatedField<string> LanguageCodes { get; } = new RepeatedField<string>();
        public string Name { get; }
        public SsmlVoiceGender SsmlGender { get; }
        public int NaturalSampleRateHertz { get; }
    }

    public sealed class SynthesizeSpeechRequest
    {
        public AudioConfig AudioConfig { get; set; }
        public VoiceSelectionParams Voice { get; set; }
        public SynthesisInput Input { get; set; }
    }

    public sealed class AudioConfig
    {
        public AudioEncoding AudioEncoding { get; set; }
        public double SpeakingRate { get; set; }
        public double VolumeGainDb { get; set; }
        public double Pitch { get; set; }
        public int SampleRateHertz { get; set; }
    }

    public sealed class VoiceSelectionParams
    {
        public string LanguageCode { get; set; }
        public string Name { get; set; }
    }

    public sealed class SynthesisInput
    {
        public string Ssml { get; set; } = string.Empty;
        public string Text { get; set; } = string.Empty;
    }

    public sealed class SynthesizeSpeechResponse
    {
        public ByteString AudioContent { get; set; }
    }
}
