// Stand-in for the Unity engine (UnityEngine): LayerMask and the layer-name table (Unity's built-in names plus the
// ones the host defines with UnityEngine.StandIn.Layers.Define).
using System;

namespace UnityEngine
{
	[Serializable]
	public struct LayerMask
	{
		int m_Mask;

		public static implicit operator int(LayerMask mask) => mask.m_Mask;
		public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }

		public static int NameToLayer(string layerName) => StandIn.Layers.Index(layerName);

		/// <summary>Mask with the bits of the named layers; unknown names add nothing.</summary>
		public static int GetMask(params string[] layerNames)
		{
			if (layerNames == null) throw new ArgumentNullException(nameof(layerNames));
			int mask = 0;
			foreach (var n in layerNames)
			{
				int layer = NameToLayer(n);
				if (layer != -1) mask |= 1 << layer;
			}
			return mask;
		}

		public override string ToString() => m_Mask.ToString();
	}
}

namespace UnityEngine.StandIn
{
	/// <summary>The project's layer names (Tags and Layers settings): the host defines the game's layers here.</summary>
	public static class Layers
	{
		static readonly string[] s_Names = new string[32];

		static Layers()
		{
			s_Names[0] = "Default";
			s_Names[1] = "TransparentFX";
			s_Names[2] = "Ignore Raycast";
			s_Names[4] = "Water";
			s_Names[5] = "UI";
		}

		/// <summary>Names a layer (0..31); kept across Engine.Reset.</summary>
		public static void Define(int layer, string name)
		{
			if (layer < 0 || layer > 31) throw new ArgumentOutOfRangeException(nameof(layer), "Layer numbers are 0..31.");
			s_Names[layer] = string.IsNullOrEmpty(name) ? null : name;
		}

		internal static int Index(string name)
		{
			if (string.IsNullOrEmpty(name)) return -1;
			for (int i = 0; i < 32; i++) if (s_Names[i] == name) return i;
			return -1;
		}
	}
}
