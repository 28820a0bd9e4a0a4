using Photon.Pun;
using System.Collections.Generic;
using UnityEngine;

//Logic for Blockbuilder Cube on Puzzle 3
public class TransformBlocks : MonoBehaviourPun, IPunObservable
{

    public GameObject puzzle3CubePrefab;
    public GameObject puzzle3RectanglePrefab;

    //Parent of spawned blocks
    private GameObject blocksParent;

    //Block Storage
    //Static making because for different instances in the same scene it must be accessed by each other
    //Could have been implemented with getters and setter function, but it is also not wrong to access static list globally
    public static List<GameObject> blocks = new List<GameObject>();

    void Start()
    {
        //Gets gameobject tag only for player2 (playerMaster) since on other players this gets deleted (definition in puzzle3.cs)
        blocksParent = GameObject.FindGameObjectWithTag("Puzzle3BlockParent");
    }

    void Update()
    {
        
    }


    //Called from PlayerInteract when the player interacts with the builder buttons
    //RpcTarget.All is used so the call reaches every client
    public void spawnPuzzle3Cube(){
        // The RPC reaches all clients, but only the owner's copy spawns the block. This avoids one
        // block per client.
        photonView.RPC("spawnPuzzle3CubeP", RpcTarget.All);
    }

    public void spawnPuzzle3Rectangle(){
        photonView.RPC("spawnPuzzle3RectangleP", RpcTarget.All);
    }

    public void constructPuzzle3Blocks(){
        photonView.RPC("constructPuzzle3BlocksP", RpcTarget.All);
    }

    /*
    Same pattern is used in all levels
    Spawn block at 0,1,0
    Instantiates prefab
    Adds object to the static List variable
    Changes parent of object to the gameobject with tag
    */
    [PunRPC]
    private void spawnPuzzle3CubeP(){
        
        //Only instantiate if is master of this builder character
        if(photonView.IsMine){
            Debug.Log("Cube created!");
            // PhotonNetwork.Instantiate creates the block on all clients. Only the owner adds it
            // to blocks.
            GameObject block = PhotonNetwork.Instantiate(puzzle3CubePrefab.name, new Vector3(0f,1f,0f), Quaternion.identity);
            blocks.Add(block);

            //Parents object to the other gameobject (that has a new parent in puzzle3.cs)
            block.transform.SetParent(GameObject.FindGameObjectWithTag("Puzzle3BlockParent").transform);
            
        
        }
    }

    
    [PunRPC]
    private void spawnPuzzle3RectangleP(){
        if(photonView.IsMine){
            Debug.Log("Rectangle created!");
            GameObject block = PhotonNetwork.Instantiate(puzzle3RectanglePrefab.name, new Vector3(0f,1f,0f), Quaternion.identity);
            blocks.Add(block);
            block.transform.SetParent(GameObject.FindGameObjectWithTag("Puzzle3BlockParent").transform);
            

        }
    }

    [PunRPC]
    private void constructPuzzle3BlocksP(){
        
        //Only activate investment on master of builder character
        if(photonView.IsMine){
            //Moves combined blocks away, so that combined we can combine each block on each screen with autoscale
            blocksParent.transform.position = new Vector3(100,1,0);
            Debug.Log("Block: moved and scaled. notMine");
            blocksParent.transform.localScale = new Vector3(5f, 5f, 5f);
            Debug.Log(blocks.Count);

            //Activates autoscale (gets component in children from tagged gameobject) and scales by 5 times
            //The parent is among them and was scaled above, so it is skipped
            Transform [] transforms = blocksParent.GetComponentsInChildren<Transform>();
            foreach ( Transform t in transforms){
                if(t == blocksParent.transform) continue;
                Debug.Log("Block Construct: " + t.name);
                t.localScale = t.localScale * 5f;
            }
        }
    }

    //Synchronizes the parent and all spawned blocks
    //The blocks go by their view IDs, since only the owner's list holds them
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if(stream.IsWriting){
            stream.SendNext(blocksParent.transform.position);
            stream.SendNext(blocksParent.transform.rotation);
            stream.SendNext(blocksParent.transform.localScale);
            stream.SendNext(blocks.ConvertAll(block => block.GetComponent<PhotonView>().ViewID).ToArray());
            foreach (GameObject block in blocks){
                stream.SendNext(block.transform.position);
                stream.SendNext(block.transform.rotation);
                stream.SendNext(block.transform.localScale);
            }
            
        } else {
            blocksParent.transform.position = (Vector3)stream.ReceiveNext();
            blocksParent.transform.rotation = (Quaternion)stream.ReceiveNext();
            blocksParent.transform.localScale = (Vector3)stream.ReceiveNext();
            blocks = new List<int>((int[])stream.ReceiveNext()).ConvertAll(viewID => PhotonView.Find(viewID).gameObject);
            foreach (GameObject block in blocks){
                block.transform.position = (Vector3)stream.ReceiveNext();
                block.transform.rotation = (Quaternion)stream.ReceiveNext();
                block.transform.localScale = (Vector3)stream.ReceiveNext();
            }
        }
    }
}
