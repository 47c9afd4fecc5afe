// Stand-in for Google Cloud Speech-to-Text (Google.Cloud.Speech.V2), a cloud service these
// machines cannot reach: the members the program calls. It detects the audio's format from its
// header, as auto-decoding does, and accepts WAV files only; what it hears is the text that the
// text-to-speech stand-in keeps in the file's LIST INFO chunk, in the first language asked for.
// Audio without that text gives no result.
using System;
using System.IO;
using System.Text;
using Google.Apis.Auth.OAuth2;
using Google.Protobuf;
using Google.Protobuf.Collections;

namespace Google.Cloud.Speech.V2
{
    public sealed class SpeechClientBuilder
    {
        public GoogleCredential GoogleCredential { get; set; }

        public SpeechClient Build() => new SpeechClient();
    }

    public sealed class SpeechClient
    {
        public RecognizeResponse Recognize(RecognizeRequest request)
        {
            var Audio = request.Content.ToByteArray();
            if (Audio.Length < 12 || Encoding.ASCII.GetString(Audio, 0, 4) != "RIFF" || Encoding.ASCII.GetString(Audio, 8, 4) != "WAVE")
                throw new ArgumentException("The audio's format could not be detected");
            if (request.Config.LanguageCodes.Count == 0)
                throw new ArgumentException("No language code given");

            var Response = new RecognizeResponse();
            var Reader = new BinaryReader(new MemoryStream(Audio, 12, Audio.Length - 12));
            while (Reader.BaseStream.Length - Reader.BaseStream.Position >= 8)
            {
                var Chunk = Encoding.ASCII.GetString(Reader.ReadBytes(4));
                var Length = Reader.ReadInt32();
                var Start = Reader.BaseStream.Position;
                if (Chunk == "LIST" && Encoding.ASCII.GetString(Reader.ReadBytes(8)) == "INFOICMT")
                {
                    var Text = Encoding.UTF8.GetString(Reader.ReadBytes(Reader.ReadInt32())).TrimEnd('\0');
                    var Result = new SpeechRecognitionResult { LanguageCode = request.Config.LanguageCodes[0] };
                    Result.Alternatives.Add(new SpeechRecognitionAlternative { Transcript = Text, Confidence = 1 });
                    Response.Results.Add(Result);
                    break;
                }
                Reader.BaseStream.Position = Start + Length + Length % 2;
            }
            return Response;
        }
    }

    public sealed class RecognizeRequest
    {
        public RecognitionConfig Config { get; set; }
        public ByteString Content { get; set; }
        public string Recognizer { get; set; }
    }

    public sealed class RecognitionConfig
    {
        public RepeatedField<string> LanguageCodes { get; } = new RepeatedField<string>();
        public string Model { get; set; }
        public RecognitionFeatures Features { get; set; }
        public AutoDetectDecodingConfig AutoDecodingConfig { get; set; }
    }

    public sealed class RecognitionFeatures
    {
        public bool ProfanityFilter { get; set; }
        public bool EnableWordTimeOffsets { get; set; }
        public bool EnableWordConfidence { get; set; }
        public bool EnableAutomaticPunctuation { get; set; }
        public bool EnableSpokenPunctuation { get; set; }
        public bool EnableSpokenEmojis { get; set; }
        public Types.MultiChannelMode MultiChannelMode { get; set; }

        public static class Types
        {
            public enum MultiChannelMode { Unspecified, SeparateRecognitionPerChannel }
        }
    }

    public sealed class AutoDetectDecodingConfig
    {
    }

    public sealed class RecognizeResponse
    {
        public RepeatedField<SpeechRecognitionResult> Results { get; } = new RepeatedField<SpeechRecognitionResult>();
    }

    public sealed class SpeechRecognitionResult
    {
        public RepeatedField<SpeechRecognitionAlternative> Alternatives { get; } = new RepeatedField<SpeechRecognitionAlternative>();
        public string LanguageCode { get; set; }
    }

    public sealed class SpeechRecognitionAlternative
    {
        public string Transcript { get; set; }
        public float Confidence { get; set; }
    }
}
