// Stand-in for the vehicle physics asset, which can't be had here: the steering input that the
// drive buttons set, and the camera script that src/ switches on and off.
using UnityEngine;

namespace EVP {
	public class VehicleStandardInput {
		public static float steerInput;
	}

	public class SmoothLookAt : MonoBehaviour {}
}
