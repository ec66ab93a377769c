/*
 * Once a target is assigned, records its position, velocity and z angle into data.respawnPoints
 * every interval seconds. If recording is false at that moment, it instead replays those points
 * onto the rigidbody at the same pace, for up to MAX_POINTS entries.
 */
using UnityEngine;
using System.Collections;

public class SaveTrajectory : MonoBehaviour
{
    public Rigidbody target;
    public TrajectoryData data;

    public float interval = 0.5f;

    public bool recording = true;

    IEnumerator Start()
    {
        while (target == null)
        {
            yield return new WaitForEndOfFrame();
        }
        if (recording)
        {
            for (int i = 0; i < TrajectoryData.MAX_POINTS; i++)
            {
                // Clearing recording mid-run skips the remaining iterations without waiting, which
                // ends the coroutine at once.
                if (recording)
                {
                    data.respawnPoints[i].position = target.position;
                    data.respawnPoints[i].velocity = target.velocity;
                    data.respawnPoints[i].angle = target.rotation.eulerAngles.z;

                    yield return new WaitForSeconds(interval);
                }
            }
        }
        else
        {
            for (int i = 0; i < TrajectoryData.MAX_POINTS; i++)
            {
                target.position = data.respawnPoints[i].position;
                target.velocity = data.respawnPoints[i].velocity;
                target.rotation = Quaternion.Euler(0.0f, 0.0f, data.respawnPoints[i].angle);

                yield return new WaitForSeconds(interval);
            }
        }
    }
}
