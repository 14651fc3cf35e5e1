/*
 * Moves an object in a straight line at constant speed between anchor copies of two transforms,
 * firing MovableEvents as the fraction of distance travelled passes each event's TriggerDistance.
 * Events are sorted by that distance on Awake, and each one's start wait, UnityEvent and end wait
 * run before movement resumes. SetToAndFrom must run before Activate or ActivateAndWait, and
 * ResetMovableObject clears progress and destroys the anchors.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.Events;

class MovableEventSorter : IComparer
{
    public int Compare(System.Object A, System.Object B)
    {
        // Sorts ascending by TriggerDistance, e.g. 0.7, 0.2, 0.5 become 0.2, 0.5, 0.7.
        if (((MovableEvent)A).TriggerDistance < ((MovableEvent)B).TriggerDistance)
        {
            return -1;
        }
        else if (((MovableEvent)A).TriggerDistance > ((MovableEvent)B).TriggerDistance)
        {
            return 1;
        }
        else
        {
            return 0;
        }     
    }
}

[System.Serializable]
public class MovableEvent : MonoBehaviour
{
    [Range(0.0f,1.0f)]
    public float TriggerDistance;
    public UnityEvent TriggerEvent;
    public float WaitAtStart;
    public float WaitAtEnd;

    public IEnumerator Wait(float Seconds)
    {
        yield return new WaitForSeconds( Seconds );
    }

    /// <summary>
    /// Yielded inside MoveObject, so the mover pauses for WaitAtStart, the invoke and WaitAtEnd;
    /// waits of zero or less are skipped.
    /// </summary>
    public IEnumerator BeginEvent()
    {
        if(WaitAtStart > 0.0f)
        {
            yield return StartCoroutine(Wait(WaitAtStart));
        }

        TriggerEvent.Invoke();

        if(WaitAtEnd > 0.0f)
        {
            yield return StartCoroutine(Wait(WaitAtEnd));
        }
    }

    public static void Sort(List<MovableEvent> List)
    {
        List.Sort( new MovableEventSorter().Compare );
    }
}

public class MovableObject : MonoBehaviour
{
    public Transform From;
    public Transform To;
    public float Speed;

    public List<MovableEvent> Events;
    int NextEventIndex = 0;
    float TravelDistance;
    float TravelTime;
    float FractionalDistanceTravelled;
    float DistanceTravelled;

    public bool FinishedMovement = false;
   

    public MovableObject(Transform from, Transform to, float speed )
    {
        Speed = speed;
        SetToAndFrom(from, to);
    }

    void Awake()
    {
        MovableEvent.Sort(Events);
    }

    public void Activate()
    {
        StartCoroutine(MoveObject());
    }

    public void SetToAndFrom(Transform from, Transform to)
    {
        // Anchors copy position and rotation at this moment, so later movement of the given
        // transforms does not change the path.
        From = CreateAnchorPoint(from).transform;
        To = CreateAnchorPoint(to).transform;

        TravelDistance = Vector3.Distance(to.position, from.position);
        // E.g. 10 units at Speed 2 gives a TravelTime of 5 seconds.
        TravelTime = TravelDistance / Speed;

        transform.position = From.position;
        transform.LookAt(To.position);
    }

    public IEnumerator ActivateAndWait()
    {
        return MoveObject();
    }

    IEnumerator MoveObject()
    {       
        TravelDistance = Vector3.Distance(To.position, From.position);
        TravelTime = TravelDistance / Speed;
 
        // Distance is added at full speed even when MoveTowards clamps at the target, so the
        // fraction can go past 1 on the last step. The loop goes on at the target until every
        // event has fired.
        while (DistanceTravelled < TravelDistance || NextEventIndex < Events.Count)
        {
            transform.position = Vector3.MoveTowards(transform.position, To.position, Speed * Time.deltaTime);
            DistanceTravelled += Speed * Time.deltaTime;
            // E.g. TravelDistance 10, Speed 2 and 0.5-second frames add 1 unit a frame, so an
            // event at 0.3 fires on the third frame.
            FractionalDistanceTravelled = DistanceTravelled / TravelDistance;
            yield return WaitOnNextEvent(FractionalDistanceTravelled);
        }

        FinishedMovement = true;
        DestroyAnchorPoints();
    }

    public void ResetMovableObject()
    {
        FinishedMovement = false;
        // The anchors are destroyed here, so SetToAndFrom must run again before the next move.
        NextEventIndex = 0;
        TravelDistance = 0;
        TravelTime = 0;
        FractionalDistanceTravelled = 0;
        DistanceTravelled  = 0;
        DestroyAnchorPoints();
    }

    public float GetTravelTime()
    {
        return TravelTime;
    }

    public float GetTravelDistance()
    {
        return TravelDistance;
    }

    IEnumerator WaitOnNextEvent(float FractionalDistanceTravelled)
    {
        // At most one event starts per frame: with events at 0.2 and 0.25 both passed in one step,
        // the second waits for the next loop pass.
        if(NextEventIndex < Events.Count)
        {
            if(FractionalDistanceTravelled >= Events[NextEventIndex].TriggerDistance)
            {
                yield return Events[NextEventIndex++].BeginEvent();
            }
        }
        // Each call ends by waiting one frame, which paces the loop in MoveObject.
        yield return null;
    }

    public GameObject CreateAnchorPoint(Transform Point)
    {
        GameObject Anchor = new GameObject
        {
            transform =
        {
            position = Point.position,
            rotation = Point.rotation
        }
        };
        return Anchor;
    }

    public void DestroyAnchorPoints()
    {
        // Destroys whatever From and To point at; after SetToAndFrom these are the anchors, not
        // the original transforms.
        if (To != null)
        {
            Destroy(To.gameObject);
        }

        if (From != null)
        {
            Destroy(From.gameObject);
        }
    }

    void OnDrawGizmos()
    {
        if(To != null)
        {
            Gizmos.color = Color.blue;
            Gizmos.DrawSphere(To.position, 0.5f);
        }

        if (From != null)
        {
            Gizmos.color = Color.green;
            Gizmos.DrawSphere(From.position, 0.5f);
        }
    }
}
