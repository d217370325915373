/*
 * Moves a hovering rigidbody: each physics step it reads the axes, casts a ray down from
 * alignTransform, pushes along alignTransform.forward, springs toward a point 5 units above the
 * hit surface, damps velocity when idle and tilts alignTransform toward the surface normal. Update
 * separately banks rollTransform from horizontal input.
 */
using UnityEngine;

namespace BrateLor.Games.Carbon
{
    [System.Serializable]
    public class Player : MonoBehaviour
    {
        Rigidbody rb;

        public Transform rollTransform;

        public Transform alignTransform;

        public float speed = 10.0f;

        public float turnSpeed = 2.0f;

        public float turnSpeedRollMult = 5.0f;

        public float rollLerpSpeed = 5.0f;

        public float hoverPositionForce = 10.0f;

        [Range(0.0f, 1.0f)]
        public float drag = 0.1f;

        void Start()
        {
            rb = GetComponent<Rigidbody>();
        }

        void FixedUpdate()
        {
            // input
            Vector2 input = Vector2.zero;

            input.x = Input.GetAxis("Horizontal");
            input.y = Input.GetAxis("Vertical");

            RaycastHit forwardHit;

            // The return value is ignored; when nothing lies within 100 units, forwardHit.collider
            // stays null, which both later branches test.
            Physics.Raycast(alignTransform.position, -alignTransform.up, out forwardHit, 100.0f);


            Vector3 forwardForce = Vector3.zero;

            forwardForce += input.y * (alignTransform.forward * speed);

            // VelocityChange ignores mass and adds up to speed every physics step, so velocity
            // keeps building while input is held.
            rb.AddForce(forwardForce, ForceMode.VelocityChange);


            // if close to surface, hover above it

            if (forwardHit.collider)
            {
                // position
                Vector3 floorPosition = forwardHit.point + forwardHit.normal * 5.0f;

                Vector3 direction = (floorPosition - rb.position).normalized;

                float distance = Vector3.Distance(floorPosition, rb.position);

                // The pull grows with distance: 2 units off with hoverPositionForce 10 gives force
                // 20.
                rb.AddForce(direction * hoverPositionForce * distance);
            }


            // drag when no control
            if(input.x == 0.0f && input.y == 0.0f)
            {
                // With drag 0.1, 90% of velocity survives each idle physics step.
                rb.velocity *= 1.0f - drag;
            }


            // if on floor, align
            if (forwardHit.collider)
            {
                alignTransform.up = Vector3.Lerp(alignTransform.up, forwardHit.normal, Time.deltaTime * 5.0f);
            }
        }

        void Update()
        {
            Vector2 input = Vector2.zero;

            input.x = Input.GetAxis("Horizontal");
            input.y = Input.GetAxis("Vertical");

            Vector3 eulerAngles = rollTransform.localEulerAngles;

            // roll
            eulerAngles.z = Mathf.LerpAngle(eulerAngles.z, -input.x * turnSpeed * turnSpeedRollMult, rollLerpSpeed * Time.deltaTime);

            rollTransform.localEulerAngles = eulerAngles;
        }
    }
}
