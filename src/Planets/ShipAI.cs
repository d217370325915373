/*
 * Moves this object's NavMeshAgent to the target's current position whenever Space is pressed.
 */
using UnityEngine;

namespace BrateLor.Games.Planets
{
    [System.Serializable]
    public class ShipAI : MonoBehaviour
    {
        UnityEngine.AI.NavMeshAgent agent;

        public Transform target;

        void Awake ()
        {

        }

        void Start()
        {
            agent = GetComponent<UnityEngine.AI.NavMeshAgent>();
        }

        void FixedUpdate()
        {


        }

        void Update ()
        {
            if (Input.GetKeyDown(KeyCode.Space))
            {
                // The destination is set only once per key press, so the ship won't follow a
                // target that moves afterwards until Space is pressed again.
                agent.SetDestination(target.position);
            }
        }

        void LateUpdate ()
        {
        }
    }
}
