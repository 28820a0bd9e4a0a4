using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneSampler : MonoBehaviour
{
    int currentSceneIndex;
	public GameObject displayText;
    static SceneSampler sampler;

    void Awake()
    {
        // When its scene loads again, the copy it brings goes, so only the first sampler steps the
        // scenes.
        if (sampler != null)
        {
            Destroy(this.gameObject);
            return;
        }
        sampler = this;
        // Kept across scene loads so currentSceneIndex keeps counting instead of starting again at
        // zero.
        DontDestroyOnLoad(this.gameObject);
    }

    // Update is called once per frame
    void Update()
    {
        OVRInput.Controller controller = OVRInput.GetActiveController();
        bool userBusy = (controller == OVRInput.Controller.LTouch || controller == OVRInput.Controller.RTouch || controller == OVRInput.Controller.Touch);

        // Activate display text when a controller is active
        displayText.SetActive(userBusy);

        // Skip to next scene
        if (OVRInput.GetUp(OVRInput.Button.Start, OVRInput.Controller.Active))
        {
            currentSceneIndex++;
            // Wraps past the last scene in build settings: with 3 scenes, index 2 advances to 3
            // and returns to 0.
            if (currentSceneIndex >= SceneManager.sceneCountInBuildSettings)
            {
                currentSceneIndex = 0;  // back to scene 0
            }

            SceneManager.LoadScene(currentSceneIndex);
        }

        // Attach to left controller
        Vector3 textPos = OVRInput.GetLocalControllerPosition(OVRInput.Controller.LTouch) + 0.09f * Vector3.up;
        displayText.transform.position = textPos;
        // Turns the text so its forward axis points along the line from the main camera to the
        // text.
        displayText.transform.rotation = Quaternion.LookRotation(textPos - Camera.main.transform.position);
    }
}
