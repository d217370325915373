/*
 * Scales this object uniformly by how much its parent RectTransform's width has changed since
 * Awake; a parent that grows from 100 to 150 wide gives a scale of 1.5.
 */
using System.Collections.Generic; using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace BrateLor.Games.Planets
{
    [System.Serializable]
    public class RectTransformScaleFromParentOriginal : MonoBehaviour
    {
		Vector2 parentSizeDeltaStart;
		RectTransform parentRectTransform;

		void Awake()
		{
			parentRectTransform = transform.parent as RectTransform;

			parentSizeDeltaStart = parentRectTransform.sizeDelta;
		}

		void Start() { }
		void FixedUpdate() { }
		void Update() { }
		void LateUpdate()
		{
			float scale = parentRectTransform.sizeDelta.x / parentSizeDeltaStart.x;

			transform.localScale = Vector3.one * scale;
		}
	}
}
