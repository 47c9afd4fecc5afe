// Stand-in for Q42.HueApi, the client library of Philips Hue bridges (a device these machines
// lack): one plain bridge per host, whose lights (read once from HueBridges.json beside Stubs.dll)
// and their states live in memory. An application registers with a bridge for a key and then reads
// the bridge's configuration and lights and sends them commands, so the colours the program sets
// can be read back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Q42.HueApi.Interfaces;

namespace Q42.HueApi.Interfaces
{
    public interface ILocalHueClient
    {
        void Initialize(string appKey);
    }
}

namespace Q42.HueApi
{
    /// <summary>The bridge of a host: its registered application keys and its lights.</summary>
    internal class HueBridge
    {
        private static readonly Dictionary<string, HueBridge> Bridges = new Dictionary<string, HueBridge>(StringComparer.OrdinalIgnoreCase);

        public readonly List<string> AppKeys = new List<string>();
        public List<Light> Lights = new List<Light>();

        public static HueBridge Of(string Host)
        {
            lock (Bridges)
            {
                if (Bridges.Count == 0)
                {
                    var File = Path.Combine(Path.GetDirectoryName(typeof(HueBridge).Assembly.Location), "HueBridges.json");
                    foreach (var Bridge in JsonConvert.DeserializeObject<Dictionary<string, List<Light>>>(System.IO.File.ReadAllText(File)))
                        Bridges[Bridge.Key] = new HueBridge { Lights = Bridge.Value };
                }
                if (!Bridges.TryGetValue(Host ?? string.Empty, out var Found))
                    Bridges[Host ?? string.Empty] = Found = new HueBridge();
                return Found;
            }
        }
    }

    public class LocalHueClient : ILocalHueClient
    {
        private readonly HueBridge Bridge;
        private string AppKey;

        public LocalHueClient(string ip)
        {
            Bridge = HueBridge.Of(ip);
        }

        public void Initialize(string appKey) => AppKey = appKey;

        /// <summary>Registers an application with the bridge (its link button counts as pressed) and gives its key.</summary>
        public Task<string> RegisterAsync(string applicationName, string deviceName)
        {
            var Key = Guid.NewGuid().ToString("N");
            lock (Bridge)
                Bridge.AppKeys.Add(Key);
            return Task.FromResult(Key);
        }

        /// <summary>Whether the client's key is registered with the bridge.</summary>
        public Task<bool> CheckConnection()
        {
            lock (Bridge)
                return Task.FromResult(AppKey != null && Bridge.AppKeys.Contains(AppKey));
        }

        private void CheckKey()
        {
            if (!CheckConnection().Result)
                throw new InvalidOperationException("The application key is not registered with the bridge");
        }

        public Task<BridgeConfig> GetConfigAsync()
        {
            CheckKey();
            return Task.FromResult(new BridgeConfig { Name = "Hue bridge", BridgeId = Math.Abs(Bridge.GetHashCode()).ToString("X8"), ModelId = "BSB002" });
        }

        /// <summary>Copies of the bridge's lights as they are now.</summary>
        public Task<IEnumerable<Light>> GetLightsAsync()
        {
            CheckKey();
            lock (Bridge)
                return Task.FromResult<IEnumerable<Light>>(Bridge.Lights.Select(Light => JsonConvert.DeserializeObject<Light>(JsonConvert.SerializeObject(Light))).ToList());
        }

        /// <summary>Sets the given parts of the command on the lights with the IDs.</summary>
        public Task SendCommandAsync(LightCommand command, IEnumerable<string> lightList)
        {
            CheckKey();
            lock (Bridge)
                foreach (var Light in Bridge.Lights.Where(Light => lightList.Contains(Light.Id)))
                {
                    Light.State.On = command.On ?? Light.State.On;
                    Light.State.Hue = command.Hue ?? Light.State.Hue;
                    Light.State.Saturation = command.Saturation ?? Light.State.Saturation;
                    Light.State.Brightness = command.Brightness ?? Light.State.Brightness;
                }
            return Task.CompletedTask;
        }
    }

    public class BridgeConfig
    {
        public string Name { get; set; }
        public string BridgeId { get; set; }
        public string ModelId { get; set; }
    }

    public class Light
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string ManufacturerName { get; set; } = "Signify";
        public string ModelId { get; set; } = "LCT015";
        public State State { get; set; } = new State();
    }

    /// <summary>A light's state: on or off, hue (0-65535), saturation and brightness (0-254).</summary>
    public class State
    {
        public bool On { get; set; }
        public int Hue { get; set; }
        public int Saturation { get; set; }
        public byte Brightness { get; set; } = 254;
        public bool? IsReachable { get; set; } = true;
    }

    /// <summary>What to change on lights; unset parts stay as they are.</summary>
    public class LightCommand
    {
        public bool? On { get; set; }
        public int? Hue { get; set; }
        public int? Saturation { get; set; }
        public byte? Brightness { get; set; }
    }
}

namespace Q42.HueApi.ColorConverters
{
    /// <summary>A colour from its RGB hex form ("FF8000", with or without '#'), each part 0 to 1.</summary>
    public class RGBColor
    {
        public RGBColor(string hexColor)
        {
            var Value = Convert.ToInt32(hexColor.TrimStart('#'), 16);
            R = (Value >> 16 & 0xFF) / 255.0;
            G = (Value >> 8 & 0xFF) / 255.0;
            B = (Value & 0xFF) / 255.0;
        }

        public double R { get; }
        public double G { get; }
        public double B { get; }
    }
}

namespace Q42.HueApi.ColorConverters.HSB
{
    /// <summary>Converts between RGB colours and the lights' hue, saturation and brightness.</summary>
    public static class HSBExtensions
    {
        public static LightCommand SetColor(this LightCommand command, RGBColor color)
        {
            var Max = Math.Max(color.R, Math.Max(color.G, color.B));
            var Min = Math.Min(color.R, Math.Min(color.G, color.B));
            var Delta = Max - Min;
            var Degrees = Delta == 0 ? 0 : Max == color.R ? 60 * ((color.G - color.B) / Delta % 6) : Max == color.G ? 60 * ((color.B - color.R) / Delta + 2) : 60 * ((color.R - color.G) / Delta + 4);
            command.Hue = (int)Math.Round((Degrees + 360) % 360 / 360 * 65535);
            command.Saturation = (int)Math.Round(Max == 0 ? 0 : Delta / Max * 254);
            command.Brightness = (byte)Math.Round(Max * 254);
            return command;
        }

        /// <summary>The light's colour as RGB hex ("000000" when it is off).</summary>
        public static string ToHex(this Light light)
        {
            if (!light.State.On)
                return "000000";
            double Value = light.State.Brightness / 254.0, Saturation = light.State.Saturation / 254.0, Degrees = light.State.Hue / 65535.0 * 360;
            var Chroma = Value * Saturation;
            var X = Chroma * (1 - Math.Abs(Degrees / 60 % 2 - 1));
            var Sector = (int)(Degrees / 60) % 6;
            var (R, G, B) = Sector == 0 ? (Chroma, X, 0.0) : Sector == 1 ? (X, Chroma, 0.0) : Sector == 2 ? (0.0, Chroma, X) : Sector == 3 ? (0.0, X, Chroma) : Sector == 4 ? (X, 0.0, Chroma) : (Chroma, 0.0, X);
            var M = Value - Chroma;
            int Part(double Component) => (int)Math.Round((Component + M) * 255);
            return $"{Part(R):X2}{Part(G):X2}{Part(B):X2}";
        }
    }
}
