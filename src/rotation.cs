/*
 * Turns the object every frame about each axis whose flag is set, at a rate that does not depend
 * on the frame rate.
 */
using UnityEngine;

public class rotation : MonoBehaviour {

	public bool left, right , forward, backward, upward, downward;
	/// <summary>
	/// Degrees per second; for example, 10 at 60 fps gives about 0.17 degrees a frame.
	/// </summary>
	public float speed = 10.0f;

	/// <summary>
	/// Enabled flags add up in local space, and opposite pairs such as left and right cancel
	/// exactly, because they are applied one after the other.
	/// </summary>
	void Update () {
		if (left)
			transform.Rotate (Vector3.left * speed * Time.deltaTime);
		if (right)
			transform.Rotate (Vector3.right * speed * Time.deltaTime);
		if (forward)
			transform.Rotate (Vector3.forward * speed * Time.deltaTime);
		if (backward)
			transform.Rotate (Vector3.back * speed * Time.deltaTime);
		if (upward)
			transform.Rotate (Vector3.up * speed * Time.deltaTime);
		if (downward)
			transform.Rotate (Vector3.down * speed * Time.deltaTime);
	}
}
