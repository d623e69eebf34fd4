// Stand-in for the Pixel Crushers Dialogue System (PixelCrushers.DialogueSystem): there is no dialogue
// database. A conversation is a plain run by title: StartConversation makes it active, it stays active until
// the player continues it (AbstractDialogueUI.OnContinue) or StopConversation is called. Start and end send
// OnConversationStart/OnConversationEnd(actor) to the actor and conversant, as the Dialogue System does.
// One conversation at a time. Static state is cleared on Engine.OnReset. A conversation record that the
// scene's DialogueSystemController holds may give a script that runs through Lua as the conversation starts.
using System.Collections.Generic;
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
	public static class DialogueManager
	{
		private static string activeTitle;
		private static Transform activeActor;
		private static Transform activeConversant;

		static DialogueManager()
		{
			UnityEngine.StandIn.Engine.OnReset += () =>
			{
				activeTitle = null;
				activeActor = null;
				activeConversant = null;
				LastConversationStarted = null;
				LastConversationEnded = null;
				Language = string.Empty;
			};
		}

		public static bool IsConversationActive => activeTitle != null;
		public static string LastConversationStarted { get; private set; }
		public static string LastConversationEnded { get; private set; }
		/// <summary>Language set by SetLanguage; empty is the default language.</summary>
		public static string Language { get; private set; } = string.Empty;

		public static void SetLanguage(string language)
		{
			Language = language ?? string.Empty;
		}

		public static void StartConversation(string title)
		{
			StartConversation(title, null, null);
		}

		public static void StartConversation(string title, Transform actor, Transform conversant)
		{
			if (string.IsNullOrEmpty(title))
			{
				Debug.LogWarning("Dialogue System: can't start a conversation with no title");
				return;
			}
			if (IsConversationActive)
			{
				Debug.LogWarning("Dialogue System: another conversation is already active. Not starting '" + title + "'.");
				return;
			}
			activeTitle = title;
			activeActor = actor;
			activeConversant = conversant;
			LastConversationStarted = title;
			Debug.Log("Dialogue System: starting conversation '" + title + "'");
			Notify("OnConversationStart");
			DialogueSystemController controller = Object.FindObjectOfType<DialogueSystemController>();
			Conversation record = controller == null ? null : controller.conversations.Find(c => c.Title == title);
			if (record != null && !string.IsNullOrEmpty(record.startScript))
				Debug.Log("Dialogue System: '" + title + "' runs " + record.startScript + ": " + Lua.Run(record.startScript).asString);
		}

		public static void StopConversation()
		{
			if (!IsConversationActive) return;
			string title = activeTitle;
			Notify("OnConversationEnd");
			activeTitle = null;
			activeActor = null;
			activeConversant = null;
			LastConversationEnded = title;
			Debug.Log("Dialogue System: ending conversation '" + title + "'");
		}

		private static void Notify(string message)
		{
			if (activeActor != null) activeActor.SendMessage(message, activeActor, SendMessageOptions.DontRequireReceiver);
			if (activeConversant != null && activeConversant != activeActor) activeConversant.SendMessage(message, activeActor, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>A conversation record: its title and the Lua script of its first entry.</summary>
	[System.Serializable]
	public class Conversation
	{
		public string Title;
		public string startScript;
	}

	/// <summary>The scene's Dialogue Manager, holding the conversation records the scene gives it.</summary>
	public class DialogueSystemController : MonoBehaviour
	{
		public List<Conversation> conversations = new List<Conversation>();
	}

	/// <summary>Names the Dialogue System actor that its GameObject plays.</summary>
	public class DialogueActor : MonoBehaviour
	{
		public string actor;
	}

	/// <summary>Base of dialogue UIs: continuing ends the current line, which in this plain run
	/// ends the conversation.</summary>
	public abstract class AbstractDialogueUI : MonoBehaviour
	{
		public virtual void OnContinue()
		{
			DialogueManager.StopConversation();
		}
	}

	/// <summary>The Dialogue System's standard dialogue UI (nothing is drawn): its subtitle panel is
	/// shown while a conversation runs.</summary>
	public class StandardDialogueUI : AbstractDialogueUI
	{
		public GameObject subtitlePanel;

		void Update()
		{
			if (subtitlePanel != null) subtitlePanel.SetActive(DialogueManager.IsConversationActive);
		}
	}

	/// <summary>Base of typewriter effects: plays while a text is being typed out.</summary>
	public abstract class AbstractTypewriterEffect : MonoBehaviour
	{
		protected bool typing;

		public virtual bool isPlaying => typing;

		/// <summary>Finishes typing at once.</summary>
		public virtual void Stop()
		{
			typing = false;
		}
	}
}
