// Stands in for SharpDX.DirectInput: the members a form polling a USB foot pedal calls.
// With no setting there is no device. EVVOTIA_SIMULATED_PEDAL=<product name>;<file> gives one simulated
// pedal (a Supplemental device); each poll reads its pressed
// buttons from the file: button numbers separated by commas ("0,2" = buttons 0 and 2), empty = none.
namespace SharpDX.DirectInput
{
	public enum DeviceType { Supplemental }
	public enum DeviceEnumerationFlags { AttachedOnly }
	public enum JoystickOffset { Buttons0, Buttons1, Buttons2 }

	public class DeviceInstance
	{
		public Guid InstanceGuid { get; init; }
		public string ProductName { get; init; }
	}

	public class DirectInput : IDisposable
	{
		internal static readonly Guid PedalGuid = new("5e1ec7ed-0000-4000-8000-0000000f0075");

		internal static (string Name, string File)? Setting()
		{
			var parts = Environment.GetEnvironmentVariable("EVVOTIA_SIMULATED_PEDAL")?.Split(';', 2);
			return parts is { Length: 2 } && parts[0].Length > 0 ? (parts[0], parts[1]) : null;
		}

		public IList<DeviceInstance> GetDevices(DeviceType type, DeviceEnumerationFlags flags) =>
			Setting() is var (name, _) ? new List<DeviceInstance> { new() { InstanceGuid = PedalGuid, ProductName = name } } : new List<DeviceInstance>();

		public void Dispose() { }
	}

	public class JoystickState
	{
		public bool[] Buttons { get; } = new bool[128];
	}

	public class Joystick : IDisposable
	{
		readonly string file;
		bool acquired;
		bool[] pressed = new bool[128];

		public Joystick(DirectInput directInput, Guid deviceGuid)
		{
			if (deviceGuid != DirectInput.PedalGuid || DirectInput.Setting() is not var (_, path)) throw new InvalidOperationException("No such input device.");
			file = path;
		}

		public void Acquire() => acquired = true;

		public void Poll()
		{
			if (!acquired) throw new InvalidOperationException("The device is not acquired.");
			pressed = new bool[128];
			var text = File.Exists(file) ? File.ReadAllText(file) : "";
			foreach (var part in text.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
				if (int.TryParse(part, out int b) && b >= 0 && b < pressed.Length) pressed[b] = true;
		}

		public JoystickState GetCurrentState()
		{
			var state = new JoystickState();
			pressed.CopyTo(state.Buttons, 0);
			return state;
		}

		public void Dispose() => acquired = false;
	}
}
