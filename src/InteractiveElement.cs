/*
 * Outlines the element while the player aims at it and flips an Animator "Activated" bool on use.
 * isSpotted starts true so that the SetNonInteractable call in Start really sets the outline width
 * to 0.
 */
using UnityEngine;

public class InteractiveElement : MonoBehaviour
{
    private Outline myOutline;
    private Animator myAnim;
    private bool isSpotted = true;
    private bool activated = false;

    // Start is called before the first frame update
    void Start()
    {
        myOutline = GetComponent<Outline>();
        myAnim = GetComponent<Animator>();
        SetNonInteractable();  
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void SetInteractable() 
    {
        if (!isSpotted) 
        {
            myOutline.OutlineWidth = 10;
            isSpotted = true;
        }
    }

    public void SetNonInteractable() 
    {
        if (isSpotted) 
        {
            myOutline.OutlineWidth = 0;
            isSpotted = false;
        }
    }

    public void ToggleInteraction() 
    {
        // Each call flips the state, so an odd number of uses leaves the element activated.
        activated = !activated;
        myAnim.SetBool("Activated", activated);
    }
}
