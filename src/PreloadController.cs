/*
 * Acts as a startup gate: a coroutine waits frame by frame until localization reports ready, then
 * opens the gameplay scene at pack 1, level 1 on a first-ever start, or the menu scene otherwise.
 */
using System.Collections;
using UnityEngine;
using SimpleJSON;

public class PreloadController : MonoBehaviour
{

    private IEnumerator Start()
    {
        while (!LocalizationManager.instance.GetIsReady())
        {
            yield return null;
        }

        if (PlayerStats.IsFirstStartEver())
        {
            Debug.Log(typeof(MenuController) + ": skip menu and navigate directly to gameplay, no levels solved at all");
            GameController.packId = 1;
            GameController.levelNumber = 1;
            LevelsController.packId = 1;
            Application.LoadLevel("gameplay");
        } else
        {
            Application.LoadLevel("menu");
        }
    }

    // Update is called once per frame
    void Update()
    {
    }
}
