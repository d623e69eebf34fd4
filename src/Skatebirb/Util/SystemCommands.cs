/*
 * Console commands grouped under "System". One sets the active state of the first GameObject named
 * "Music", if found, and the other quits the application. Singleton creates its instance lazily on
 * first access.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Skatebirb.Managers;
using ReflexCLI.Attributes;

namespace Skatebirb.Util {
    [ConsoleCommandClassCustomizer("System")]
    public class SystemCommands {
	    protected static SystemCommands _singleton;
	    public static SystemCommands Singleton {
		    get {
			    if (_singleton == null)
				    _singleton = new SystemCommands();
			    return _singleton;
		    }
	    }
		[ConsoleCommand("")]
		public static void EnableMusic(bool enabled) {
			GameObject bgMusic = GameObject.Find("Music");
			if(bgMusic != null) {
				bgMusic.SetActive(enabled);
			}
		}

		[ConsoleCommand("")]
		public static void Quit() {
			Application.Quit();
		}
	}
}
