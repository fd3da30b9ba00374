/*
 * Flies this object with the keyboard: A and D move along its right axis, W and S forward, Q and Z
 * up, by Speed units per frame.
 */
using UnityEngine;

public class XYDebug : MonoBehaviour 
{
	public float Speed = 0.5f;

	private void Start () {
	}

	private void Update()
	{
		int x = 0;
		int y = 0;
		int z = 0;

		// A wins over D when both are held, as do W over S and Q over Z.
		if (Input.GetKey(KeyCode.A)) {
			x = -1;
		}
		else if (Input.GetKey(KeyCode.D)) {
			x = 1;
		}

		if (Input.GetKey(KeyCode.W)) {
			z = 1;
		}
		else if (Input.GetKey(KeyCode.S)) {
			z = -1;
		}

		if (Input.GetKey(KeyCode.Q)) {
			y = 1;
		} else if (Input.GetKey(KeyCode.Z)) {
			y = -1;
		}

		this.gameObject.transform.position += this.gameObject.transform.right * Speed * x;
		this.gameObject.transform.position += this.gameObject.transform.up * Speed * y;
		this.gameObject.transform.position += this.gameObject.transform.forward * Speed * z;
}
}
