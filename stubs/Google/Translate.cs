// Stand-in for Google Cloud Translation (Google.Cloud.Translate.V3), a cloud service these
// machines cannot reach: the members the program calls. Its languages are a small list; it knows
// no words, so a text comes back as it was sent, once for each text, after the languages are
// checked against that list.
using System;
using System.Linq;
using Google.Apis.Auth.OAuth2;
using Google.Protobuf.Collections;

namespace Google.Cloud.Translate.V3
{
    public sealed class TranslationServiceClientBuilder
    {
        public GoogleCredential GoogleCredential { get; set; }

        public TranslationServiceClient Build() => new TranslationServiceClient();
    }

    public sealed class TranslationServiceClient
    {
        private static readonly string[] Languages = { "de", "en", "es", "fr", "it", "nl" };

        public SupportedLanguages GetSupportedLanguages(GetSupportedLanguagesRequest request)
        {
            var Result = new SupportedLanguages();
            Result.Languages.Add(Languages.Select(Code => new SupportedLanguage { LanguageCode = Code }));
            return Result;
        }

        public TranslateTextResponse TranslateText(TranslateTextRequest request)
        {
            foreach (var Code in new[] { request.SourceLanguageCode, request.TargetLanguageCode })
                if (!Languages.Contains(Code.Split('-')[0]))
                    throw new ArgumentException($"Language '{Code}' is not supported");
            var Response = new TranslateTextResponse();
            Response.Translations.Add(request.Contents.Select(Text => new Translation { TranslatedText = Text, Model = string.Empty }));
            return Response;
        }
    }

    public sealed class GetSupportedLanguagesRequest
    {
        public string Parent { get; set; }
    }

    public sealed class SupportedLanguages
    {
        public RepeatedField<SupportedLanguage> Languages { get; } = new RepeatedField<SupportedLanguage>();
    }

    public sealed class SupportedLanguage
    {
        public string LanguageCode { get; set; }
    }

    public sealed class TranslateTextRequest
    {
        public string SourceLanguageCode { get; set; }
        public string TargetLanguageCode { get; set; }
        public string Parent { get; set; }
        public RepeatedField<string> Contents { get; } = new RepeatedField<string>();
    }

    public sealed class TranslateTextResponse
    {
        public RepeatedField<Translation> Translations { get; } = new RepeatedField<Translation>();
    }

    public sealed class Translation
    {
        public string Model { get; set; }
        public string TranslatedText { get; set; }
    }
}
