/*
 * Button hooks that load a scene by name through SceneManager or quit the application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour
{
   public void LoadScene(string scene) {
      SceneManager.LoadScene(scene);
   }

   public void ExitGame() {
      Application.Quit();
   }
}
