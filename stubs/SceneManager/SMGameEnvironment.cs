// Stand-in for the scene manager plug-in: loads scenes by name and remembers the last played
// level; the transition is only a look.
using UnityEngine;

public class SMGameEnvironment {
	private static SMGameEnvironment instance = new SMGameEnvironment();
	private SMSceneManager sceneManager = new SMSceneManager();

	public static SMGameEnvironment Instance { get { return instance; } }
	public SMSceneManager SceneManager { get { return sceneManager; } }
}

public class SMSceneManager {
	private string lastPlayedLevel;

	public void LoadScreen(string screen, string transition) {
		Application.LoadLevel(screen);
	}

	public void LoadLevel(string level, string transition) {
		lastPlayedLevel = level;
		Application.LoadLevel(level);
	}

	public void LoadLastPlayedLevel(string transition) {
		if (lastPlayedLevel != null) Application.LoadLevel(lastPlayedLevel);
	}
}
