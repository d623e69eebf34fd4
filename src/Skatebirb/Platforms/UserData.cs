using UnityEngine;
using UnityEngine.Serialization;

namespace Skatebirb.Platforms
{
public class UserData: ScriptableObject
{
	// 'id' is our internal tracking ID; -1 means invalid.
	public int id;

	// Other ids to convey
	public ulong controllerId;
	public uint joystickId;
	
	// the previously established user name and id
	public string establishedName;
	public int establishedId;


	// Functions
	public void Initialize()
	{
		Debug.Log("UserData: Initialize()");
		// reset to invalid
		id = -1;
		controllerId = 0;
		joystickId = 0;
		establishedName = null;
		establishedId = -1;

		// Kept out of the hierarchy and never saved with a scene.
		hideFlags = HideFlags.HideAndDontSave;
	}

	public bool IsValid()
	{
		return id != -1;
	}
	
	public bool IsEstablished()
	{
		// Needs both a non-empty name and an id other than -1.
		return !string.IsNullOrEmpty(establishedName) && establishedId != -1;
	}

	public void Reset()
	{
		// Clears only the live ids. Unlike Initialize, the established name and id survive.
		id = -1;
		controllerId = 0;
		joystickId = 0;
	}

	private void OnEnable()
	{
		Debug.Log("UserData: OnEnable()");
	}

	private void OnDisable()
	{
		Debug.Log("UserData: OnDisable()");
	}

	private void OnDestroy()
	{
		Debug.Log("UserData: OnDestroy()");
	}
}
}
