using UnityEngine;
using UnityEngine.UI;

public class BottlesPanel : MonoBehaviour {

    public BottleLetter[] bottleLetters;

    public GameController gameController;

    // Use this for initialization
    void Start () {

        // Empty array slots are skipped. Each bottle needs the controller before it handles taps.
        for (int i = 0; i < bottleLetters.Length; i++) {
            if (bottleLetters[i]) {
                bottleLetters[i].SetGameController(gameController);
            }
        }
    }

    // Update is called once per frame
    void Update () {

    }
}
