/*
 * Moves an object between its resting pose and an inspection point. ToggleInspect records the pose
 * and the target, and Update then moves the object there with physics frozen. On arrival it shows
 * the object's name plus the possibility chosen by the parent ExaminableObject. Toggling again
 * sends it back, restores gravity and, in phase one, re-enables the FirstPersonController.
 */
using UnityEngine;
using UnityStandardAssets.Characters.FirstPerson;

public class InspectableObject : MonoBehaviour
{
    private Vector3 basePosition;
    private Quaternion baseRotation;
    private Transform destinationPoint;

    private float inspectionTransitionSpeed = 5f;
    private float inspectionRotationSpeed = 500f;

    private bool isInspected;
    private bool isMoving;

    private Rigidbody myRB;
    // Start is called before the first frame update
    void Start()
    {
        myRB = GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void Update()
    {
        if (isInspected && isMoving)
        {
            // Making the body kinematic stops gravity and collisions from pulling the object away
            // mid-transition.
            if (myRB != null && myRB.useGravity == true) 
            { 
                myRB.useGravity = false;
                myRB.isKinematic = true;
            }

            // With the defaults it travels 5 units per second and turns 500 degrees per second.
            transform.position = Vector3.MoveTowards(transform.position, destinationPoint.position, inspectionTransitionSpeed * Time.deltaTime);

            transform.rotation = Quaternion.RotateTowards(transform.rotation, destinationPoint.rotation, inspectionRotationSpeed * Time.deltaTime);
            // Exact equality is reached because MoveTowards lands on the target once it is within
            // one step.
            if (transform.position == destinationPoint.position)
            {
                CheckableObject currentObject = GetComponentInParent<ExaminableObject>().GetSpawnedObject();
                // GetComponentInParent also searches this object, so an ExaminableObject here or
                // on any parent must exist.
                UIManager.Singleton.ShowInspectUI(currentObject.objectName + " " + currentObject.listOfPossibilities[GetComponentInParent<ExaminableObject>().GetRightAnswerIdx()]);
                isMoving = false;
            }

        }
        else if (!isInspected && isMoving && transform.position != basePosition)
        {
            transform.position = Vector3.MoveTowards(transform.position, basePosition, inspectionTransitionSpeed * Time.deltaTime);
            transform.rotation = Quaternion.RotateTowards(transform.rotation, baseRotation, inspectionRotationSpeed * Time.deltaTime);

            if (transform.position == basePosition)
            {
                isMoving = false;
                if (!GameManager.Singleton.GetIsInPhaseTwo())
                {
                    GameObject.FindGameObjectWithTag("Player").GetComponentInParent<FirstPersonController>().enabled = true;
                }
                if (myRB != null && myRB.useGravity == false) 
                {
                    myRB.useGravity = true;
                    myRB.isKinematic = false;
                }
                

            }
        }
    }

    public void ToggleInspect(Transform inspectionPoint) 
    {
        // Both branches require !isMoving, so presses made while the object is moving are ignored.
        if (isInspected && !isMoving)
        {
            isInspected = false;
            isMoving = true;
            UIManager.Singleton.HideInspectUI();
        }
        else if (!isInspected && !isMoving)
        {
            // The pose is captured at each start, so the object returns to wherever it was picked
            // up.
            basePosition = transform.position;
            baseRotation = transform.rotation;
            destinationPoint = inspectionPoint;
            isInspected = true;
            isMoving = true;
        }
    }
}
