using UnityEngine;
using UnityEngine.Events;
using Photon.Pun;

public class Interactable : MonoBehaviourPun
{
    /// <summary>
    /// Holds listeners for an interaction; nothing in this class invokes it.
    /// </summary>
    public UnityEvent onInteract;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
