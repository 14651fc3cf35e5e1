/*
 * Turns an orientation-derived position into one of four saber zones and predicts where a swipe
 * will end. It also has a coroutine that eases a saber point transform toward a target.
 * CheckPosition reads positionFromOrientation as set from outside, sets currentPosition from its
 * signs and magnitude, and then calls SwipePrediction. SwipePrediction compares the new value
 * against the one stored on the previous call, and stores the new one.
 */
using UnityEngine;
using System.Collections;

public class SaberPointController : MonoBehaviour {

  public Transform saberPointTransform;
  public Transform saberAttackPoint;

  public float smoothTime;
  private Vector3 vel = Vector3.zero;

  public float leftOffSet = -1;
  public float rightOffSet = 1;
  public float heightOffSet = 8;

  private bool isMoving = false;

  public float movementXRange = 1.0f;
  public float rightHandedness = 1.0f;
  public float movementZRange;
  public float movementYRange = 1.0f;
  public float movementOffset = 0.5f;
  public Vector3 positionFromOrientation;

  public Position currentPosition;
  public Position predictedEndPosition;

  public float velocity = 0f;
  private bool positionRecorded = false;
  private Quaternion current;
  private Quaternion previous;

  private Vector3 predictionPosition;
  public Vector2 predictionRange;
  private int frame;

  public Vector3 debugLocalUp;
  public Vector3 debugLocalRight;
  public bool debugIsVerticalStrike;

  public Vector3 debugLocalPosition;
  public float debugAngle;

  public Transform saberRay;
  private Quaternion previousLightSabreRotationRelativeToSabrePoint;
  private bool previousLightSabreRotationRelativeToSabrePointIsSet = false;
  private float effectiveMovementXRange;

	// Use this for initialization
	void Start () {
    // Records the starting rotation as the previous orientation.
    previous = transform.rotation;
  }

  // Update is called once per frame
  void Update () {
  }

  private bool IsBetween(float value, float min, float max)
  {
    // Both bounds are exclusive: a value equal to min or max returns false.
    if (value > min && value < max) {
      return true;
    } else {
      return false;
    }
  }

  /// <summary>
  /// Eases with SmoothDamp using the shared vel field, and stops within 1 unit of the target rather
  /// than snapping onto it. isMoving is true only while the loop runs.
  /// </summary>
  IEnumerator DoMove(Vector3 newPosition)
  {
    isMoving = true;
    float distance = Vector3.Distance(saberPointTransform.position, newPosition);

    while (distance > 1.0f) {
      saberPointTransform.position = Vector3.SmoothDamp(saberPointTransform.position, newPosition, ref vel, this.smoothTime);
      distance = Vector3.Distance(saberPointTransform.position, newPosition);

      yield return null;
    }
    isMoving = false;
  }

  private void CheckPosition()
  {
    // Checked in order, and a point matching no branch keeps the previous zone. For example,
    // (-0.3, -0.2) is neither Left, which needs x < -0.5, nor UpLeft; points with x or y exactly 0
    // also leave the zone unchanged.
    if (positionFromOrientation.x < 0 && positionFromOrientation.y > 0) {
      currentPosition = Position.UpLeft;
    } else if (positionFromOrientation.x < -0.5f && positionFromOrientation.y < 0) {
      currentPosition = Position.Left;
    } else if (positionFromOrientation.x > 0 && positionFromOrientation.y > 0) {
      currentPosition = Position.UpRight;
    } else if (positionFromOrientation.x > 0.5f && positionFromOrientation.y < 0) {
      currentPosition = Position.Right;
    }

    SwipePrediction();
  }

  private void SwipePrediction()
  {
    // Example from Left with range (0.5, 0.2) and previous point (-0.8, -0.3): a new point of
    // (0.0, 0.1) clears both thresholds (-0.3 and -0.1), so the prediction is UpRight.
    if (currentPosition == Position.Left) {
      if (positionFromOrientation.y > predictionPosition.y + predictionRange.y && positionFromOrientation.x > predictionPosition.x + predictionRange.x) {
        predictedEndPosition = Position.UpRight;
      } else if (positionFromOrientation.y > predictionPosition.y + predictionRange.y) {
        predictedEndPosition = Position.UpLeft;
      } else if (positionFromOrientation.x > predictionPosition.x + predictionRange.x) {
        predictedEndPosition = Position.Right;
      }
    }

    // From Right, a rise in y wins first, then a drop in x predicts Left.
    if (currentPosition == Position.Right) {
      if (positionFromOrientation.y > predictionPosition.y + predictionRange.y) {
        predictedEndPosition = Position.UpRight;
      } else if (positionFromOrientation.x < predictionPosition.x - predictionRange.x) {
        predictedEndPosition = Position.Left;
      } else if (positionFromOrientation.y < predictionPosition.y + predictionRange.y && positionFromOrientation.x > predictionPosition.x + predictionRange.x)
      {
        predictedEndPosition = Position.UpLeft;
      }
    }
    // Stored for the next call, so the first comparison is against the zero vector.
    predictionPosition = positionFromOrientation;
  }
}
