/*
 * Wraps Google Cloud text-to-speech, speech recognition and translation calls in classes whose
 * constructors do all the work. Each constructor builds its own client from the shared
 * GoogleInterop.Credential, sends one request and stores the outcome in public fields or, for the
 * list classes, in the list itself. The synthesis, recognition and translation classes time their
 * call with a Stopwatch stopped in a finally block, so Duration holds the elapsed time even when
 * the service throws. The voice and language lists drop entries whose conversion throws, then add
 * the rest sorted by display name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Google.Cloud.Speech.V2;
using Google.Cloud.TextToSpeech.V1;
using Google.Cloud.Translate.V3;
using Google.Protobuf;
using SharedExtensions;

namespace PriviTro.ExternalDevicesInterop
{
	public class GoogleTextToSpeechVoice
	{
		public string Language;
		public string LanguageCode;
		public string Name;
		public SsmlVoiceGender Gender;
		public int SamplingRate;

		public override string ToString()
		{
			return $"{nameof(Language)}: {Language}, {nameof(LanguageCode)}: {LanguageCode}, {nameof(Name)}: {Name}, {nameof(Gender)}: {Gender}, {nameof(SamplingRate)}: {SamplingRate}";
		}
	}

	public class GoogleTextToSpeechVoices : List<GoogleTextToSpeechVoice>
	{
		public GoogleTextToSpeechVoices()
		{
			var List = new List<GoogleTextToSpeechVoice>();
			var builder = new TextToSpeechClientBuilder();
			builder.GoogleCredential = GoogleInterop.Credential;
			var client = builder.Build();
			// A voice with no language codes, or one whose first code CultureInfo rejects, throws
			// inside the try and is left out instead of aborting the whole list.
			foreach (var voice in client.ListVoices(new ListVoicesRequest()).Voices)
				try
				{
					var item = new GoogleTextToSpeechVoice();
					item.LanguageCode = voice.LanguageCodes[0];
					item.Language = new System.Globalization.CultureInfo(item.LanguageCode).DisplayName;
					item.Name = voice.Name;
					item.Gender = voice.SsmlGender;
					item.SamplingRate = voice.NaturalSampleRateHertz;
					List.Add(item);
				}
				catch (Exception)
				{
				}

			// Items are collected first and added only after sorting, so the list is ordered by
			// display name rather than by service order.
			foreach (var item in List.OrderBy(x => x.Language)) Add(item);
		}
	}

	public class GoogleTextToSpeechAnnouncement
	{
		public byte[] Announcement;
		public double Counter;
		public Stopwatch Duration = new Stopwatch();

		/// <summary>
		/// Out-of-range arguments are clamped, not rejected: Speed runs from 25 to 400, Pitch from
		/// -200 to 200 and Volume from -10 to 10.
		/// </summary>
		public GoogleTextToSpeechAnnouncement(string Voice, string LanguageCode, string Announcement,
			double Speed = 100, double Pitch = 0, double Volume = 0)
		{
			if (Speed < 25) Speed = 25;
			if (Speed > 400) Speed = 400;
			if (Pitch < -200) Pitch = -200;
			if (Pitch > 200) Pitch = 200;
			if (Volume < -10) Volume = -10;
			if (Volume > 10) Volume = 10;
			Duration.Start();
			try
			{
				var builder = new TextToSpeechClientBuilder();
				builder.GoogleCredential = GoogleInterop.Credential;
				var client = builder.Build();
				var request = new SynthesizeSpeechRequest();
				request.AudioConfig = new AudioConfig();
				request.AudioConfig.AudioEncoding = AudioEncoding.Linear16;
				// Speed is a percentage, so 100 becomes a rate of 1.0, 250 becomes 2.5, and an
				// input of 10 is first clamped to 25 and sent as 0.25.
				request.AudioConfig.SpeakingRate = Speed / 100;
				// VolumeGainDb is Volume, so the clamped range of -10 to 10 reaches the
				// service as -10 to 10 dB.
				request.AudioConfig.VolumeGainDb = Volume; // -96.0 to 16.0
				request.AudioConfig.Pitch = Pitch;
				request.AudioConfig.SampleRateHertz = 16000;
				request.Voice = new VoiceSelectionParams();
				request.Voice.LanguageCode = LanguageCode;
				request.Voice.Name = Voice;
				request.Input = new SynthesisInput();
				// Text starting with "<speak>" in any letter case is sent as SSML and the plain
				// text is left empty; anything else goes the other way, so only one input is
				// filled.
				request.Input.Ssml = Announcement.StartsWith("<speak>", StringComparison.OrdinalIgnoreCase)
					? Announcement
					: string.Empty;
				request.Input.Text = Announcement.StartsWith("<speak>", StringComparison.OrdinalIgnoreCase)
					? string.Empty
					: Announcement;
				var response = client.SynthesizeSpeech(request);
				this.Announcement = response.AudioContent.ToByteArray();
				// Announcement here is the string parameter, which hides the field, so Counter is
				// the number of characters in the input text, not the audio byte count.
				Counter = Announcement.Length;
			}
			finally
			{
				Duration.Stop();
			}
		}
	}

	public class GoogleSpeechRecognition
	{
		public double Counter;
		public Stopwatch Duration = new Stopwatch();
		public string LanguageCode;
		public string Transcript;
		public float Confidence;

		public GoogleSpeechRecognition(byte[] Announcement, int AnnouncementLength, List<string> LanguageCodes,
			int MaxAlternatives, int Timeout = 100)
		{
			Duration.Start();
			try
			{
				var builder = new SpeechClientBuilder();
				builder.GoogleCredential = GoogleInterop.Credential;
				var client = builder.Build();
				var request = new RecognizeRequest();
				var config = new RecognitionConfig();
				// Every given code is sent, so the service may pick among several languages; the
				// detected one is read back from the result.
				config.LanguageCodes.Add(LanguageCodes);
				config.Model = "telephony";
				config.Features = new RecognitionFeatures();
				config.Features.ProfanityFilter = false;
				config.Features.EnableWordTimeOffsets = false;
				config.Features.EnableWordConfidence = false;
				config.Features.EnableAutomaticPunctuation = true;
				config.Features.EnableSpokenPunctuation = false;
				config.Features.EnableSpokenEmojis = false;
				config.Features.MultiChannelMode = RecognitionFeatures.Types.MultiChannelMode.Unspecified;
				// Automatic decoding makes the service work out the audio encoding from the
				// content itself, so no sample rate or encoding is passed.
				config.AutoDecodingConfig = new AutoDetectDecodingConfig();
				request.Config = config;
				request.Content = ByteString.CopyFrom(Announcement);
				request.Recognizer = "projects/your-project-id/locations/global/recognizers/_";
				// Only the first result and its first alternative are kept; with no results,
				// Transcript and LanguageCode stay null and Confidence stays 0.
				var results = client.Recognize(request).Results.FirstOrDefault();
				if (results != null)
				{
					var alternative = results.Alternatives.FirstOrDefault();
					if (alternative != null)
					{
						Transcript = alternative.Transcript;
						Confidence = alternative.Confidence;
						LanguageCode = results.LanguageCode;
					}
				}

				// Counter takes the caller's AnnouncementLength, which may differ from the byte
				// array's length.
				Counter = AnnouncementLength;
			}
			finally
			{
				Duration.Stop();
			}
		}
	}

	public class GoogleLanguage
	{
		public string Language;
		public string LanguageCode;
		public bool Default;

		public override string ToString()
		{
			return $"{nameof(Language)}: {Language}, {nameof(LanguageCode)}: {LanguageCode}, {nameof(Default)}: {Default}";
		}
	}

	public class GoogleTranslationResult
	{
		public string Model;
		public string TranslatedText;
	}

	public class GoogleTranslateLanguages : List<GoogleLanguage>
	{
		public double Counter;

		public GoogleTranslateLanguages()
		{
			var List = new List<GoogleLanguage>();
			var builder = new TranslationServiceClientBuilder();
			builder.GoogleCredential = GoogleInterop.Credential;
			var client = builder.Build();
			var request = new GetSupportedLanguagesRequest();
			request.Parent = "projects/your-project-id";
			// Codes that CultureInfo cannot resolve throw and are skipped, so the list can hold
			// fewer languages than the service returns.
			foreach (var lang in client.GetSupportedLanguages(request).Languages)
				try
				{
					var item = new GoogleLanguage();
					item.LanguageCode = lang.LanguageCode;
					item.Language = new System.Globalization.CultureInfo(item.LanguageCode).DisplayName.Ellipsis(30, false);
					// Default is true only where the code equals the Name from ToTopCulture on
					// Globals.Culture exactly, so at most one code matches unless the service
					// repeats it.
					item.Default = Globals.Culture.ToTopCulture().Name == item.LanguageCode;
					List.Add(item);
				}
				catch (Exception)
				{
				}

			foreach (var item in List.OrderBy(x => x.Language)) Add(item);
		}
	}

	public class GoogleTranslation : List<GoogleTranslationResult>
	{
		public Stopwatch Duration = new Stopwatch();
		public double Counter;

		public GoogleTranslation(string SourceLanguageCode, string TargetLanguageCode, string Text)
		{
			Duration.Start();
			try
			{
				var builder = new TranslationServiceClientBuilder();
				builder.GoogleCredential = GoogleInterop.Credential;
				var client = builder.Build();
				var request = new TranslateTextRequest();
				request.SourceLanguageCode = SourceLanguageCode;
				request.TargetLanguageCode = TargetLanguageCode;
				request.Parent = "projects/your-project-id";
				// A single text is sent, so each translation returned belongs to that one input;
				// an item that fails to copy is skipped.
				request.Contents.Add(Text);
				foreach (var transl in client.TranslateText(request).Translations)
					try
					{
						GoogleTranslationResult item = new GoogleTranslationResult();
						item.Model = transl.Model;
						item.TranslatedText = transl.TranslatedText;
						Add(item);
					}
					catch (Exception)
					{
					}
			}
			finally
			{
				Duration.Stop();
			}
		}
	}
}
