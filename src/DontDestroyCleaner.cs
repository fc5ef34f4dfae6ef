/*
 * In the editor, extra copies destroy their GameObject and a lone copy removes only itself. In
 * builds the object survives only while the active scene's name contains dontDestroySceneName. In
 * that case Start loads build scene 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DontDestroyCleaner : MonoBehaviour {
	[SerializeField]
	private string dontDestroySceneName = "DontDestroyOnLoad";

	private bool isCurrentSceneDDOL = false;

	private void Awake() {
		isCurrentSceneDDOL = SceneManager.GetActiveScene().name.Contains(dontDestroySceneName);

		if(Application.isEditor)
		{
			if(FindObjectsOfType <DontDestroyCleaner>().Length > 1) {
				Destroy(gameObject);
			}
			else
				Destroy(this);
		}
		else if(!isCurrentSceneDDOL) {
			Destroy(gameObject);
		}
	}

	private void Start() {
		if(isCurrentSceneDDOL) {
			SceneManager.LoadScene(1);
		}
	}
}
