/*
 * Holds a tutorial popup's parts and builds one from the "tutorial/tutorialWindow" resource,
 * parenting it to the given screen.
 */
using UnityEngine;

public class TutorialWindow : MonoBehaviourEx {
    public Sprite window;
    public Sprite arrow;
    public Sprite additionalArrow;
    public TextMesh text;
    public TextMesh actionText;
    public ActiveZone blockZone;
    public static bool isEmptyTutorial;
    public static TutorialWindow Create(Screen screen) {
        isEmptyTutorial = true;
        // Placed at z -1000 under a screen named "journal", at -3500 under any other.
        var tutorialWindow = Instantiate(Resources.Load("tutorial/tutorialWindow"), new Vector3(0, 0, screen.name == "journal" ? -1000 : -3500), Quaternion.Euler(0, 0, 0)) as GameObject;
        tutorialWindow.transform.parent = screen.transform;
        return tutorialWindow.GetComponent<TutorialWindow>();
    }
}
