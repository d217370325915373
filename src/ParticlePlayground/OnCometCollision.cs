/*
 * Plays a randomly chosen impact clip at a particle collision point, but only when that point lies
 * in front of the main camera.
 */
using System;
using UnityEngine;

namespace BrateLor {

    namespace Demos {

        namespace ParticlePlayground {

            public class OnCometCollision : MonoBehaviour {

                new private AudioSource audio;

                public AudioSource audioPrefab;
                public AudioClip[] impactClips;

                void Start() {

                    audio = GetComponent< AudioSource >();
                }

                public void InstantiateAudioAtCollision(ParticleCollisionEvent e) {

                    Transform cameraTransform = Camera.main.transform;
                    Vector3 targetDirection = (e.intersection - cameraTransform.position);

                    Vector3 targetDirectionNormalized = targetDirection.normalized;

                    // The dot of two unit vectors is the cosine of the angle between them, so a
                    // point straight ahead gives 1 and a point straight behind gives -1.
                    float dot = Vector3.Dot(targetDirectionNormalized, cameraTransform.forward);

                    if (dot > 0f) {

                        Debug.Log("Target is in front of this game object.");

                        // The integer Random.Range excludes its upper bound, so the index runs
                        // from 0 to Length minus 1.
                        audioPrefab.clip = impactClips[UnityEngine.Random.Range(0, impactClips.Length)];
                        UnityEngine.Object.Instantiate(audioPrefab, e.intersection, Quaternion.identity);
                    }
                }

            }
        }
    }
}
