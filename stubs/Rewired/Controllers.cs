// Stand-in for Rewired: the player's controllers. Plain: one keyboard, one mouse and one gamepad
// ("Gamepad", a Joystick with one gamepad template whose element names are the gamepad map's element
// names) are always attached. Nothing is read from hardware; buttons and axes come from the host's
// input device by action name (see Player).
using System.Collections.Generic;

namespace Rewired
{
	public enum ControllerType
	{
		Keyboard,
		Mouse,
		Joystick,
		Custom
	}

	public abstract class Controller
	{
		readonly string baseName;
		internal readonly IControllerTemplate[] templates;

		internal Controller(int id, string name, ControllerType type, params IControllerTemplate[] templates)
		{
			this.id = id;
			baseName = name;
			this.type = type;
			this.templates = templates;
		}

		public int id { get; private set; }
		public ControllerType type { get; private set; }

		/// <summary>The gamepad's name is the one the host gave (StandInDevices.GamepadName).</summary>
		public string name { get { return type == ControllerType.Joystick ? StandInDevices.GamepadName : baseName; } }
		public string hardwareName { get { return name; } }

		public IControllerTemplate[] Templates { get { return templates; } }
		public int templateCount { get { return templates.Length; } }
	}

	public sealed class Keyboard : Controller
	{
		internal Keyboard() : base(0, "Keyboard", ControllerType.Keyboard) { }
	}

	public sealed class Mouse : Controller
	{
		internal Mouse() : base(0, "Mouse", ControllerType.Mouse) { }
	}

	public sealed class Joystick : Controller
	{
		internal Joystick(int id) : base(id, "Gamepad", ControllerType.Joystick, new GamepadTemplate()) { }
	}

	public class CustomController : Controller
	{
		internal CustomController(int id, string name) : base(id, name, ControllerType.Custom) { }
	}

	/// <summary>What an element map points at, for asking a controller template about it.</summary>
	public struct ControllerElementTarget
	{
		internal ControllerType controllerType;
		internal string elementIdentifierName;

		public static implicit operator ControllerElementTarget(ActionElementMap map)
		{
			return new ControllerElementTarget
			{
				controllerType = map != null && map.controllerMap != null ? map.controllerMap.controllerType : ControllerType.Keyboard,
				elementIdentifierName = map != null ? map.elementIdentifierName : null
			};
		}
	}

	public struct ControllerTemplateElementTarget
	{
		internal ControllerTemplateElementTarget(string descriptiveName) { this.descriptiveName = descriptiveName; }

		public string descriptiveName { get; private set; }
	}

	public interface IControllerTemplate
	{
		/// <summary>Adds the template elements the target maps to; returns how many were added.</summary>
		int GetElementTargets(ControllerElementTarget target, IList<ControllerTemplateElementTarget> results);
	}

	/// <summary>The gamepad template: each gamepad element is the template element of the same name.</summary>
	internal sealed class GamepadTemplate : IControllerTemplate
	{
		public int GetElementTargets(ControllerElementTarget target, IList<ControllerTemplateElementTarget> results)
		{
			if (target.controllerType != ControllerType.Joystick || string.IsNullOrEmpty(target.elementIdentifierName) || results == null)
				return 0;
			results.Add(new ControllerTemplateElementTarget(target.elementIdentifierName));
			return 1;
		}
	}
}
