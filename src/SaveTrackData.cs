/*
 * Once a target is assigned, samples the rigidbody's position, velocity and z angle every interval
 * seconds, up to 1000 times, and copies the list into data.points when the component is disabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SaveTrackData : MonoBehaviour
{
    public Rigidbody target;

    public List<TrackPoint> pointList;
    public TrackSlice data;

    public float interval = 1.0f;

    void OnDisable()
    {
        data.points = pointList.ToArray();
    }

    IEnumerator Start()
    {
        while (target == null)
        {
            yield return new WaitForEndOfFrame();
        }

        pointList = new List<TrackPoint>();

        // At the default 1 s interval, 1000 samples span about 16.7 minutes.
        for (int i = 0; i < 1000; i++)
        {
            TrackPoint point = new TrackPoint();
            point.position = target.position;
            point.velocity = target.velocity;
            point.angle = target.rotation.eulerAngles.z;

            pointList.Add(point);

            yield return new WaitForSeconds(interval);
        }

    }
}
