/*
 * Each frame while not inspecting, casts a ray from the camera up to interactionRange and outlines
 * the InteractiveElement it hits, removing the outline from the previous one. On inspectionButton
 * it either starts inspecting an InspectableObject or toggles the element's animation. While
 * inspecting, the same key sends the object back, collects a Joker if the object has one and
 * re-enables the FirstPersonController. DisableAllPlayerMoves ends all of this by disabling the
 * component and freeing the cursor.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityStandardAssets.Characters.FirstPerson;

public class PlayerControls : MonoBehaviour
{
    private InspectableObject currentObjectInspected;
    private bool isInspecting;

    [Header("Inspect")]
    public float interactionRange = 0.5f;
    public KeyCode inspectionButton;
    public Transform cameraTransform;
    public Transform inspectionZoomPoint;

    public float inspectionTransitionSpeed = 5f;

    // Interactable Element
    private InteractiveElement currentIElement;
    private InteractiveElement oldIElement;

    // Recuperation joker
    private Joker currentJoker;

    private FirstPersonController fpController;

    // Start is called before the first frame update
    void Start()
    {
        fpController = GetComponent<FirstPersonController>();
    }

    // Update is called once per frame
    void Update()
    {
        if (!isInspecting)
        {
            
            RaycastHit hit;
            if (Physics.Raycast(cameraTransform.position, cameraTransform.forward, out hit, interactionRange))
            {
                // Both lookups use the same collider; on a key press the InspectableObject takes
                // priority over the InteractiveElement.
                currentObjectInspected = hit.collider.GetComponent<InspectableObject>();
                currentIElement = hit.collider.GetComponent<InteractiveElement>();

                if (currentIElement != null) 
                {
                    // oldIElement remembers the last outlined element, so switching targets
                    // removes the outline from the previous one.
                    if (currentIElement != oldIElement && oldIElement != null)
                    {
                        oldIElement.SetNonInteractable();
                    }
                    oldIElement = currentIElement;
                    currentIElement.SetInteractable();

                }
                else if (currentIElement == null && oldIElement != null)
                {
                    oldIElement.SetNonInteractable();
                    oldIElement = null;
                }

                if (Input.GetKeyDown(inspectionButton))
                {
                    if (currentObjectInspected != null)
                    {
                        currentObjectInspected.ToggleInspect(inspectionZoomPoint);
                        isInspecting = true;
                        // Walking stops while the object is held so the view stays on the
                        // inspection point.
                        GetComponentInParent<FirstPersonController>().enabled = false;
                        
                    }
                    else if (currentObjectInspected == null && currentIElement != null)
                    {
                        currentIElement.ToggleInteraction();
                    }
                }
            }
            // Aiming at nothing in reach clears the outline too.
            else if (oldIElement != null)
            {
                oldIElement.SetNonInteractable();
                oldIElement = null;
            }
        }
        else if (isInspecting)
        {
            if (Input.GetKeyDown(inspectionButton))
            {
                // ToggleInspect acts only when the object is not mid-transition.
                currentObjectInspected.ToggleInspect(inspectionZoomPoint);
                if (currentObjectInspected.GetComponent<Joker>())
                {
                    // GetJoker adds a joker and destroys the inspected object.
                    currentObjectInspected.GetComponent<Joker>().GetJoker();
                }
                isInspecting = false;
                GetComponentInParent<FirstPersonController>().enabled = true;
            }
        }
    }

    //Methods a set pour le system de phase
    public void DisablePlayerMovement()
    {
        fpController.enabled = false;
    }

    public void EnablePlayerMovement()
    {
        fpController.enabled = true;
    }

    public void DisableAllPlayerMoves()
    {
        if(oldIElement != null)
        {
            oldIElement.SetNonInteractable();
            oldIElement = null;
        }

        if(isInspecting)
        {
            // Sends an inspected object back before control is removed.
            currentObjectInspected.ToggleInspect(inspectionZoomPoint);
        }

        fpController.enabled = false;

        // Disabling this component stops its Update, so no more raycasts or key presses are
        // handled.
        enabled = false;
        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;
    }

}
