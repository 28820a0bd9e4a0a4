using Photon.Pun;
using UnityEngine;
using UnityEngine.Events;
using TMPro;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

//Used to place Blocks and interact with mechanics
public class PlayerInteract : MonoBehaviourPun, IPunObservable
{
    /// <summary>
    /// Perspective of the player
    /// </summary>
    public Camera cam;
    /// <summary>
    /// Block with Box Collider
    /// </summary>
    public GameObject simpleBlockPrefab;
    /// <summary>
    /// Block with Mesh Collider
    /// </summary>
    public GameObject climbingBlockPrefab;
    /// <summary>
    /// Used in Puzzle 4 to get color
    /// </summary>
    public GameObject ballPrefab;
    public GameObject puzzleMazeVrButton;
    /// <summary>
    /// Used as Material for Block Previews
    /// </summary>
    public Material previewMaterial;
    /// <summary>
    /// Used as Material for Highlighting Rope (Green)
    /// </summary>
    public Material ropePreviewGreen;
    /// <summary>
    /// Used as Material for Highlighting Rope (Red)
    /// </summary>
    public Material ropePreviewRed;
    /// <summary>
    /// Used as Material for Highlighting Rope (normal Purple)
    /// </summary>
    public Material ropePreviewNormal;
    /// <summary>
    /// Used as Material for Highlighting Rope (Purple with Transparency)
    /// </summary>
    public Material ropePreviewTrans;

    /// <summary>
    /// Bool for rope placement, false = not placed
    /// </summary>
    public bool ropePlaced = false;

    /// <summary>
    /// Used to determine placement type
    /// 1 = Interaction
    /// 2 = Simple Blocks
    /// 3 = Climbing Blocks with Mesh Collider
    /// 4 = Rope Placement at connection point
    /// 5 = Ball Blocks for Puzzle 4
    /// </summary>
    public int modus;

    /// <summary>
    /// Used for Pbjects in Block Preview Modus
    /// </summary>
    private GameObject preview;

    /// <summary>
    /// Raycast Length (Interaction and Placement range)
    /// </summary>
    [SerializeField] float rayLength = 2f;

    private string sceneName;
    private UnityEvent onInteract;
    [SerializeField] private LayerMask layerMaskInteract = new LayerMask();
    [SerializeField] private Image uiCrosshair;


    /// <summary>
    /// Scene names pick which setup runs; each block below runs only in its scene, and some also
    /// only for the owning client.
    /// </summary>
    void Start(){
        //Get current Scene for conditional operators
        Scene scene = SceneManager.GetActiveScene(); 
        sceneName = scene.name;

        //If Puzzle 5 is in scene, collision with unreachable world items is removed to make vr player visible for shrink
        if (sceneName == "PrototypeRT"){
            // GameObject.Find returns null when no object has this name, so the GetComponent call
            // would throw. These objects must exist in PrototypeRT.
            GameObject.Find("Playground").GetComponent<MeshCollider>().enabled = false;
            GameObject.Find("PlaygroundWalls").GetComponent<MeshCollider>().enabled = false;

        //If not this players photonView, then it sets the material for highlighting rope to normal (since the others players rope placement is disabled)
        //Also disables visibility of ropeMesh
            if(!photonView.IsMine){
                // This only affects instances of the player this client does not own, so the rope
                // shows its normal material and stays hidden until the owner places it.
                GameObject.FindGameObjectWithTag("Rope").GetComponent<Renderer>().material = ropePreviewNormal;
                GameObject.FindGameObjectWithTag("Rope").GetComponent<MeshRenderer>().enabled = false;         
            }
        }

        //Makes sure Mazers (Player that doesnt have control) Main Light is disabled
        if(sceneName == "Maze" && photonView.IsMine){
            // This runs only for the client that owns this player, so only that machine loses the
            // main light.
            // The Light goes off first: once the object is inactive, the tag no longer finds it.
            GameObject.FindGameObjectWithTag("puzzleMazeMainLight").GetComponent<Light>().enabled = false;
            GameObject.FindGameObjectWithTag("puzzleMazeMainLight").SetActive(false);
        }

        //Makes sure Puzzle1 Cards are disabled (there are two cards on the stand in the scene)
        //One is used on client machines (where they cant be seen) and the other is displayed on the players personal machine (only visible to numpadRunner)
        if(sceneName == "Puzzle1" && photonView.IsMine){
            Debug.Log(GameObject.FindGameObjectWithTag("Code"));
            // Only the owning client hides its "Code" object. Other clients keep the one they see.
            GameObject.FindGameObjectWithTag("Code").SetActive(false);
        }
    }

    /// <summary>
    /// The owner handles input and placement. The else branch only keeps remote copies hidden.
    /// </summary>
    void Update()
    {
        GameObject hitObject = null;

        //Generales a ray for .Raycast() function
        Ray ray = new Ray(cam.transform.position, cam.transform.forward);
        Debug.DrawLine(ray.origin, ray.GetPoint(rayLength), Color.green);

        //If this client has InputAuthority
        if(photonView.IsMine){
            RaycastHit hit;

            //Keybinds only for Puzzle 5, since player1 is the VR player
            if (sceneName == "PrototypeRT"){
                //Allows for increasing and decreasing rayLength through Mouse Scrolling and makes sure rayLenght stays greater 2
                if(Input.mouseScrollDelta.y > 0){
                    // There is no upper limit. Steps are whole units from 2, so the lower check
                    // keeps rayLength at 2 or more.
                    rayLength++;
                }if(Input.mouseScrollDelta.y < 0 && rayLength > 2){
                    rayLength--;
                }

                //Choose which type of placement player should perform
                if (Input.GetKeyDown("1")){
                    // Every mode switch destroys the old networked preview first, so each player
                    // has at most one preview.
                    if(preview != null){
                        PhotonNetwork.Destroy(preview);
                    }
                    modus = 1;
                    // A rope that is not yet placed goes back to the transparent look when leaving
                    // rope mode.
                    if(ropePlaced == false){
                        GameObject.FindGameObjectWithTag("Rope").GetComponent<Renderer>().material = ropePreviewTrans;
                    }
                }

                //For Simple Block
                if (Input.GetKeyDown("2")){
                    if(preview != null){
                        PhotonNetwork.Destroy(preview);
                    }
                    modus = 2;
                    // The preview is a networked object so other clients receive it. Its collider
                    // is turned off so it does not block raycasts or push players.
                    preview = PhotonNetwork.Instantiate(simpleBlockPrefab.name, Vector3.zero, Quaternion.identity);
                    preview.GetComponent<Renderer>().material = previewMaterial;
                    preview.GetComponent<BoxCollider>().enabled = false;
                    if(ropePlaced == false){
                        GameObject.FindGameObjectWithTag("Rope").GetComponent<Renderer>().material = ropePreviewTrans;
                    }
                }

                //For Block with Mesh Collider
                if (Input.GetKeyDown("3")){
                    if(preview != null){
                        PhotonNetwork.Destroy(preview);
                    }
                    modus = 3;
                    preview = PhotonNetwork.Instantiate(climbingBlockPrefab.name, Vector3.zero, Quaternion.identity);
                    preview.GetComponent<Renderer>().material = previewMaterial;
                    preview.GetComponent<MeshCollider>().enabled = false;
                    if(ropePlaced == false){
                        GameObject.FindGameObjectWithTag("Rope").GetComponent<Renderer>().material = ropePreviewTrans;
                    }
                }

                //For Rope
                if (Input.GetKeyDown("4")){
                    if(preview != null){
                        PhotonNetwork.Destroy(preview);
                    }
                    // Rope mode has no preview object. The rope already in the scene is
                    // highlighted instead.
                    modus = 4;
                }

                //For Ball
                if (Input.GetKeyDown("5")){
                    if(preview != null){
                        PhotonNetwork.Destroy(preview);
                    }
                    modus = 5;
                    preview = PhotonNetwork.Instantiate(ballPrefab.name, Vector3.zero, Quaternion.identity);
                    preview.GetComponent<Renderer>().material = previewMaterial;
                    // Ball mode does not touch the rope material, so the rope keeps whatever
                    // highlight it had last.
                    preview.GetComponent<SphereCollider>().enabled = false;
                }

                //Code for how the placement types behave
                //Example For Simple Block:

                //Object is always placed in line of the players sign
                if(modus == 2){
                    // The preview follows the point at rayLength along the view, whether or not
                    // anything is hit.
                    preview.transform.position = ray.GetPoint(rayLength);

                    //Block size that is used for snapping to grid is 1f, so vector3.pos needs to be rounded and offset to snap on blocks
                    preview.transform.position = new Vector3(Mathf.Round(preview.transform.position.x) - 0.5f, Mathf.Round(preview.transform.position.y) - 0.5f, Mathf.Round(preview.transform.position.z) + 0.5f);
                    

                    //On left mouse button (only used on player1 since only he has control of the vr player, so most of the code is not copied but controlled by this function)
                    //Place Block
                    if (Input.GetKeyDown("mouse 0")){

                        //Wood is both manipulated through the gameManager AND through PhotonNetworking.Instantiate loadbalancing
                        //Wood is only used on player1 as operartor, in simple blocks it technically could be used by all machines
                        //But its like this because it only needs to reduce resources of the actual user (on each machine there is an instance of gameManager manaually)
                        if(GameManager.manager.GetWood() > 0){
                            Debug.Log("Spawned SimpleBlock");
                            GameObject newBlock = PhotonNetwork.Instantiate(simpleBlockPrefab.name, ray.GetPoint(rayLength), Quaternion.identity);
                            // The same snapping as the preview, so the block lands exactly where
                            // the preview was shown.
                            newBlock.transform.position = new Vector3(Mathf.Round(newBlock.transform.position.x) - 0.5f, Mathf.Round(newBlock.transform.position.y) - 0.5f, Mathf.Round(newBlock.transform.position.z) + 0.5f);
                            GameManager.manager.SetWood(GameManager.manager.GetWood()-1);
                            Debug.Log(GameManager.manager.GetWood());
                        } else{
                            Debug.Log("Not enough Wood.");
                        }

                    }
                }

                //Climbing Block uses both, steel and wood
                if(modus == 3){
                    preview.transform.position = ray.GetPoint(rayLength);
                    // This snaps to a 0.1 grid. For example, x = 1.234 becomes 12.34, rounds to
                    // 12, and ends as 1.2.
                    preview.transform.position = new Vector3(Mathf.Round(preview.transform.position.x * 10) * 0.1f, Mathf.Round(preview.transform.position.y * 10) * 0.1f, Mathf.Round(preview.transform.position.z * 10) * 0.1f);
                    if (Input.GetKeyDown("mouse 0")){
                        // Needs at least 1 wood and 1 steel. Each placement costs one of each.
                        if(GameManager.manager.GetWood() > 0 && GameManager.manager.GetSteel() > 0){
                            Debug.Log("Spawned SimpleBlock");
                            GameObject newBlock = PhotonNetwork.Instantiate(climbingBlockPrefab.name, ray.GetPoint(rayLength), Quaternion.identity);
                            newBlock.transform.position = new Vector3(Mathf.Round(newBlock.transform.position.x * 10) * 0.1f, Mathf.Round(newBlock.transform.position.y * 10) * 0.1f, Mathf.Round(newBlock.transform.position.z * 10) * 0.1f);
                            GameManager.manager.SetSteel(GameManager.manager.GetSteel()-1);
                            GameManager.manager.SetWood(GameManager.manager.GetWood()-1);
                            Debug.Log(GameManager.manager.GetSteel());
                            Debug.Log(GameManager.manager.GetWood());
                        } else{
                            Debug.Log("Not enough Steel and Wood.");
                        }
                    }
                }

                //Rope placement, steel and wood
                //Since rope is already placed in editor, this gets highlighted and checks first if enough wood
                //IF yes then highlights it with a shade of green and wood gets thrown when left mouse button clicked
                //ELSE highlights rope with red
                if(modus == 4){
                    // The rope must be on a layer in layerMaskInteract, or this raycast never
                    // finds it.
                    if (Physics.Raycast(ray, out hit, rayLength, layerMaskInteract.value)){
                        // Once ropePlaced is true, rope mode does nothing more: no highlight and
                        // no charge.
                        if(ropePlaced == false){
                            if (hit.collider.CompareTag("Rope")){
                                hitObject = hit.collider.gameObject;
                                Debug.Log(hitObject.name);
                                // "> 3" means at least 4 of each, which matches the 4 taken below,
                                // so stock never goes negative here.
                                if(GameManager.manager.GetWood() > 3 && GameManager.manager.GetSteel() > 3){
                                    hitObject.GetComponent<Renderer>().material = ropePreviewGreen;
                                    if (Input.GetKeyDown("mouse 0")){
                                        GameManager.manager.SetSteel(GameManager.manager.GetSteel()-4);
                                        GameManager.manager.SetWood(GameManager.manager.GetWood()-4);
                                        hitObject.GetComponent<Renderer>().material = ropePreviewNormal;
                                        Debug.Log(GameManager.manager.GetSteel());
                                        Debug.Log(GameManager.manager.GetWood());
                                        // Set only after paying. This flag also decides what
                                        // OnPhotonSerializeView writes.
                                        ropePlaced = true;
                                    }
                                } else{                                  
                                    hitObject.GetComponent<Renderer>().material = ropePreviewRed;
 
                                } 
                            }
                            
                        }
                    } 
                }

                //Ball is used to change color on button, so needs snapping for blocks
                if(modus == 5){
                    preview.transform.position = ray.GetPoint(rayLength);
                    preview.transform.position = new Vector3(Mathf.Round(preview.transform.position.x * 10) * 0.1f, Mathf.Round(preview.transform.position.y * 10) * 0.1f, Mathf.Round(preview.transform.position.z * 10) * 0.1f);
                    if (Input.GetKeyDown("mouse 0")){
                        // "> 1" means at least 2 of each, which matches the cost of 2 rubber and 2
                        // steel.
                        if(GameManager.manager.GetRubber() > 1 && GameManager.manager.GetSteel() > 1){
                            Debug.Log("Spawned Ball");
                            GameObject ball = PhotonNetwork.Instantiate(ballPrefab.name, ray.GetPoint(rayLength), Quaternion.identity);
                            ball.transform.position = new Vector3(Mathf.Round(ball.transform.position.x * 10) * 0.1f, Mathf.Round(ball.transform.position.y * 10) * 0.1f, Mathf.Round(ball.transform.position.z * 10) * 0.1f);
                            // The ball is registered with GameManager.
                            GameManager.manager.AddBall(ball);
                            GameManager.manager.SetSteel(GameManager.manager.GetSteel()-2);
                            GameManager.manager.SetRubber(GameManager.manager.GetRubber()-2);
                            Debug.Log(GameManager.manager.GetSteel());
                            Debug.Log(GameManager.manager.GetRubber());
                        } else{
                            Debug.Log("Not enough Rubber and Steel.");
                        }
                    }
                }

                //Adds resources for testing
                 if (Input.GetKeyDown("h")){
                     // Each press of "h" adds to all three resources, in PrototypeRT only.
                     GameManager.manager.AddWood();
                     Debug.Log(GameManager.manager.GetWood());
                     GameManager.manager.AddSteel();
                     Debug.Log(GameManager.manager.GetSteel());
                     GameManager.manager.AddRubber();
                     Debug.Log(GameManager.manager.GetRubber());

                 }

            }

            //Interaction in all scenes for all players is possible
            //Not allowed to use for Rope and Block Placement, since otherwise all builders would have the resources to build, which is not intended
            if (Physics.Raycast(ray, out hit, rayLength, layerMaskInteract.value)){

                //Only used in Bausteine scene
                if (sceneName == "Bausteine"){
                    if (hit.collider.CompareTag("SpawnPuzzle3Cube")){
                        hitObject = hit.collider.gameObject;

                        CrosshairActive();
                        if (Input.GetKeyDown("e")){
                            Debug.Log("Spawned Puzzel3Cube");
                            hitObject.GetComponentInParent<TransformBlocks>().spawnPuzzle3Cube();
                            
                        }
                    }

                    if (hit.collider.CompareTag("SpawnPuzzle3Rectangle")){
                        hitObject = hit.collider.gameObject;

                        CrosshairActive();
                        if (Input.GetKeyDown("e")){
                            Debug.Log("Spawned Puzzel3Rectangle");
                            hitObject.GetComponentInParent<TransformBlocks>().spawnPuzzle3Rectangle();
                            
                        }
                    }
                    if (hit.collider.CompareTag("ConstructPuzzle3Blocks")){
                        hitObject = hit.collider.gameObject;
                        CrosshairActive();
                        if (Input.GetKeyDown("e")){
                            Debug.Log("Constructed Puzzle3 Blocks");
                            hitObject.GetComponentInParent<TransformBlocks>().constructPuzzle3Blocks();
                        }
                    }
                }

                //Only used in Maze, goalGameobject needs to be entered for vr player to spawn "you can leave the maze button"
                if(sceneName == "Maze"){
                    if (hit.collider.CompareTag("Goal")){
                        hitObject = hit.collider.gameObject;


                        CrosshairActive();
                        if (Input.GetKeyDown("e")){
                            // With this set, this client follows scene loads that the master
                            // client starts.
                            PhotonNetwork.AutomaticallySyncScene = true;
                            // This check keeps a second VR button from spawning on repeated
                            // presses.
                            if(!GameObject.FindGameObjectWithTag("VrButtonMaze")){
                                PhotonNetwork.Instantiate(puzzleMazeVrButton.name, new Vector3(15f, 75f, 25f), Quaternion.identity);
                            }
                        }
                    }
                }

                //Scene Puzzle1 logic
                if(sceneName == "Puzzle1"){

                    //Invokes the event of the Interactable on the button
                    if (hit.collider.CompareTag("Puzzle1_btn")){
                        Debug.Log("Watching: " + hit.collider.gameObject.name);

                        CrosshairActive();
                        // The tagged collider must carry an Interactable, or this line throws.
                        onInteract = hit.collider.GetComponent<Interactable>().onInteract;
                        if(Input.GetKeyDown("e")){
                            onInteract.Invoke();
                            Debug.Log("Color Changed!");
                        }


                    }

                    //Keypad buttons pass their gameobject name to Puzzle2
                    if (hit.collider.CompareTag("Puzzle2_btn")){
                        hitObject = hit.collider.gameObject;

                        CrosshairActive();
                        Puzzle2 puzzle2 = hitObject.GetComponentInParent<Puzzle2>();
                        Debug.Log(puzzle2);
                        if(Input.GetKeyDown("e")){
                        Debug.Log("Yes!");
                        Debug.Log(hit.collider.name);
                        // The collider's name, such as "btn3", is the key Puzzle2.ChangeInput
                        // matches.
                        puzzle2.ChangeInput(hit.collider.name);
                        // Returning ends Update for this frame, so the crosshair is not reset
                        // after a keypad press.
                        return;
                        }
                    }
                }
            } else {
                // The crosshair turns white only when the ray hits nothing on the mask. A hit on
                // an untagged object leaves the last colour.
                CrosshairNormal();
            }

        
        } else {
            //Executes on the instances of this player character that this client does not control
            //Resets preview gameobjects and material for rope highlighting, aswell as disable crosshair
            if(preview != null){
                if(modus == 5){
                    // Ball previews would fall under gravity on remote clients, so gravity is
                    // turned off here.
                    preview.GetComponent<Rigidbody>().useGravity = false;
                }
                preview.GetComponent<Renderer>().material = previewMaterial;
                preview.GetComponent<MeshCollider>().enabled = false;
                preview.SetActive(false);
                
            }
            // Remote player copies never show this player's crosshair.
            uiCrosshair.enabled = false;
        }
    }

    //Shorter code to change crosshair color
    private void CrosshairActive(){
        uiCrosshair.color = Color.green;
    }

    private void CrosshairNormal(){
        uiCrosshair.color = Color.white;
    }


    //Unused Function
    private void OnTriggerEnter(Collider other)
    {
    }


    /// <summary>
    /// Values must be read in the same order they are written: whether a preview follows, preview
    /// position, preview rotation, then ropePlaced and, once placed, the rope's visibility. The
    /// flags come from the writer, as the reading copy has no preview or rope state of its own.
    /// </summary>
    void IPunObservable.OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {   
        if (stream.IsWriting){
            if(photonView.IsMine){
                stream.SendNext(preview != null);
                if(preview != null){
                    stream.SendNext(preview.transform.position);
                    stream.SendNext(preview.transform.rotation);
                }
                stream.SendNext(ropePlaced);
                if(ropePlaced == true){
                    stream.SendNext(GameObject.FindGameObjectWithTag("Rope").GetComponent<MeshRenderer>().enabled);
                }
            }
        } else {
            if((bool)stream.ReceiveNext()){
                Vector3 previewPosition = (Vector3)stream.ReceiveNext();
                Quaternion previewRotation = (Quaternion)stream.ReceiveNext();
                if(preview != null){
                    preview.transform.position = previewPosition;
                    preview.transform.rotation = previewRotation;
                }
            }
            ropePlaced = (bool)stream.ReceiveNext();
            if(ropePlaced == true){
                GameObject.FindGameObjectWithTag("Rope").GetComponent<MeshRenderer>().enabled = (bool)stream.ReceiveNext();
                
            }
        }
    }
}
