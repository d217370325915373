/*
 * Has no behaviour; Player only checks whether this component is present so it can skip mouse
 * input.
 */
using System.Collections.Generic; using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace BrateLor.Games.Planets
{
    [System.Serializable]
    public class PlayerAI : MonoBehaviour
    {
		void Awake() { }
		void Start() { }
		void FixedUpdate() { }
		void Update() { }
		void LateUpdate() { }
	}
}
