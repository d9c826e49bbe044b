/*
 * Empty component: its public constructor does nothing and it adds no behaviour.
 */
using UnityEngine;

public class animationController : MonoBehaviour {

	public animationController() {
	}
}
