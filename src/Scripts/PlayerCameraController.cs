/*
 * Moves the camera between preset poses. Queued poses play one after another through walk and
 * DoWalk, each blended over ANIMATION_DELAY_TIME seconds, and the callback runs once the queue is
 * empty. SetDestination runs its callback straight away. DoGameStartPosition glides the camera to
 * the game-ready pose after a one-second wait.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerCameraController : MonoBehaviour {
    private CameraPosition[] cameraPositionList;

    /// <summary>
    /// Duration in seconds of each queued step, shared by every instance.
    /// </summary>
    public static float ANIMATION_DELAY_TIME = 0.1f;

    public delegate void Callback();

    public enum DESTINATION
    {
        MAIN = 0,
        CHOICE_COLOR = 1,
        CHOICE_LEVEL = 2,
        SELECT_COLOR_ROTATION = 3,
        GAME_READY = 4,
    }

    private class CameraPosition
    {
        public Vector3 position;
        public Vector3 rotation;
        public CameraPosition(Vector3 position, Vector3 rotation) {
            this.position = position;
            this.rotation = rotation;
        }
    }
    private Queue<CameraPosition> cameraPositionQueue = new Queue<CameraPosition>();

    public DESTINATION dest;

    private Vector3 dragOrigin;

    public float dragSpeed = 1f;

    // Use this for initialization
    void Start ()
    {
        // One pose per DESTINATION value in ordinal order; the last entry matches the pose
        // DoGameStartPosition targets.
        cameraPositionList = new CameraPosition[]
        {
            new CameraPosition(new Vector3(1.758760f, 1.64f, -9.390075f), new Vector3(0, -0.9220001f,0f)),
            new CameraPosition(new Vector3(1.688663f, 1.64f, -5.035295f), new Vector3(0, -0.9220001f,0f)),
            new CameraPosition(new Vector3(1.814665f, 1.64f, 1.645094f), new Vector3(0f, -0.9220001f,0)),
            new CameraPosition(new Vector3(1.814665f, 1.64f, 1.645094f), new Vector3(0f, -88.938f, 0f)),
            new CameraPosition(new Vector3(0.43f, 1.33f, 1.75f), new Vector3(75f, 270f,0f))
        };
    }

    /// <summary>
    /// Estimates the time left as one step per queued pose plus one for the pose in motion, so two
    /// queued poses give 3 × 0.1 = 0.3 seconds.
    /// </summary>
    public float GetCameraAnimationDelayTime()
    {
        return (this.cameraPositionQueue.Count + 1) * ANIMATION_DELAY_TIME;
    }
    public void SetDestination(DESTINATION dest, Callback callback)
    {
        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// Each DoWalk calls back into walk when it finishes, so poses play strictly in queue order and
    /// the callback fires only after the last one.
    /// </summary>
    private void walk(Callback callback)
    {
        if(this.cameraPositionQueue.Count > 0) {
            StartCoroutine(DoWalk(this.cameraPositionQueue.Dequeue(), callback));
        }
        else if (callback != null)
        {
            callback();
        }
    }

    private IEnumerator DoWalk(CameraPosition cameraPosition, Callback callback)
    {
        Vector3 start = transform.position;
        float elapsedTime = 0;
        float time = ANIMATION_DELAY_TIME;
        while (elapsedTime < time)
        {
            transform.position = Vector3.Lerp(start, cameraPosition.position, (elapsedTime / time));
            // Rotation blends from the current rotation each frame rather than from a fixed start,
            // so it eases toward the target.
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(cameraPosition.rotation.x, cameraPosition.rotation.y, cameraPosition.rotation.z), (elapsedTime / time));
            // Time is added after the blend, so the first frame uses t = 0 and the loop ends once
            // a full step has passed.
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        walk(callback);
        yield return null;
    }

    private IEnumerator DoGameStartPosition()
    {
        yield return new WaitForSeconds(1f);
        Vector3 position = new Vector3(0.43f, 1.33f, 1.75f);
        Vector3 rotate = new Vector3(75f, 270f, 0f);
        float elapsedTime = 0;
        float time = 1f;
        Vector3 startingPosition = transform.localPosition;
        Quaternion startingRotation = transform.rotation;
        Quaternion targetRotation = Quaternion.Euler(rotate);
        while (elapsedTime < time)
        {
            // Time is added before the blend here. Lerp and Slerp clamp t to 1, so the last frame
            // lands on the target pose.
            elapsedTime += Time.deltaTime;
            transform.localPosition = Vector3.Lerp(startingPosition, position, (elapsedTime / time));
            transform.rotation = Quaternion.Slerp(startingRotation, targetRotation, (elapsedTime / time));
            yield return new WaitForEndOfFrame();
        }
        yield return null;
    }
}
