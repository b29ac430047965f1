/*
 * Spins the object about z at speed degrees a second in a coroutine; Play restarts the spin, and
 * Stop ends it and resets the rotation.
 */
using UnityEngine;
using System.Collections;

// 下拉刷新 / 上拉加载时转动的图标
public class RotateAnimation : MonoBehaviour
{
    public float speed = 360f; // 每秒转动的角度

    public void Play()
    {
        StopAllCoroutines();
        StartCoroutine(Rotate());
    }

    public void Stop()
    {
        StopAllCoroutines();
        transform.eulerAngles = Vector3.zero;
    }

    IEnumerator Rotate()
    {
        float angle = 0;
        while (true)
        {
            // The angle falls each frame, and % keeps it within 360.
            angle = (angle - speed * Time.deltaTime) % 360f;
            transform.eulerAngles = new Vector3(0, 0, angle);
            yield return null;
        }
    }
}
