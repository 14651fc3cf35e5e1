using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//Keeps track of and controls QTE Sequence Exection
public class QTEManager
{
  public delegate void QTEManagerUpdateDelegate(bool bHasAnotherSequence, bool Counter);
  public event QTEManagerUpdateDelegate OnQTEManagerUpdated;

  private Queue<QTESequence> QTESequences = new Queue<QTESequence>();

  private QTESequence CurrentQTESequence;

  private bool bForcedEnd;
  public bool bSequencesHaveBeenForcefullyFinished;

  public void AddQTESequence(QTESequence InNewSequence)
  {
    InNewSequence.SetQTEManager(this);
    QTESequences.Enqueue(InNewSequence);

    // Starts right away only when nothing is running; otherwise the sequence waits in the queue.
    if (CurrentQTESequence == null)
      StartNextQTESequence();
  }

  public void QTESeqeuenceFinished()
  {
    CurrentQTESequence.FinishSequence();
    CurrentQTESequence = null;

    // Marked before the next sequence starts, so listeners already know a forced end is done.
    if (bForcedEnd == true)
    {
      bSequencesHaveBeenForcefullyFinished = true;
    }

    StartNextQTESequence();
  }

  public void ResetQTEManager()
  {
    bSequencesHaveBeenForcefullyFinished = false;
    bForcedEnd = false;
  }

  //Force Clear all not been started QTE sequences currently queued, and if wanted clears ends current sequence.
  public void ForceEndCurrentQTESequences(bool ForceEndCurrent)
  {
    // Set first, as ending the current sequence finishes it at once. Stays set until
    // ResetQTEManager is called.
    bForcedEnd = true;

    QTESequences.Clear();
    if (CurrentQTESequence != null)
    {
      if (ForceEndCurrent)
      {
        CurrentQTESequence.ForceEndCurrentQTEEvent();
      }
      else
      {
        CurrentQTESequence.ClearOutOtherEvents();
      }
    }
    else
    {
      // With nothing running the forced end is done at once.
      bSequencesHaveBeenForcefullyFinished = true;
    }
  }

  public void StartNextQTESequence()
  {
    bool HasNewSequence = QTESequences.Count > 0;

    // Listeners learn whether the next sequence is a counter before it is dequeued.
    bool bIsCounter = HasNewSequence ? QTESequences.Peek() is QTECounterSequence : false;

    // Raised even when the queue is empty and throws if nobody is subscribed.
    OnQTEManagerUpdated(HasNewSequence, bIsCounter);

    if (HasNewSequence)
    {
      CurrentQTESequence = QTESequences.Dequeue();
      CurrentQTESequence.MoveToNextSequenceItem();
    }
  }
}
