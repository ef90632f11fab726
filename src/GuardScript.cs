using UnityEngine;
using UnityEngine.AI;
using Photon;
using Photon.Pun;

/// <summary>
/// Guard enemy. Movement and chase decisions run only on the master client, while the sight raycast
/// and death check run on every client.
/// </summary>
public class GuardScript : MonoBehaviourPun
{
    //the enemie's stats
    public float HP;
    public int tier;

    //where the enemy needs to patrol
    public Transform[] patrolPoints;

    //the bool that controls whether the enemy is patrolling or not
    public bool patrolling;

    //enemy navmesh agent
    public NavMeshAgent agent;

    //current desination
    public Transform myDestination;

    //enemy raycast
    public Transform eye;

    //the target the enemy has focused on
    public GameObject Targ;

    //when enemy is this far away from its target it will go back to patrolling
    public float maxDistance;

    //bool that checks if the enemy has line of sight of its target
    public bool TargInSight;

    //how far away the enemy needs to be to attack its target
    public float StoppingDistance;

    //where the enemy is trying to go
    public Vector3 destination;

    //cash loot stuff
    public GameObject Attacker;
    public GameObject cash;
    public GameObject attacker;
    public GameObject[] loot;
    public int lootChance;

    public void Start()
    {
        //initialize
        myDestination = patrolPoints[Random.Range(0, patrolPoints.Length)];
        patrolling = true;
    }

    public void Update()
    {
        //checks if the client is the masterclient (who owns the enemies)
        if (PhotonNetwork.IsMasterClient)
        {
            if (patrolling)
            {
                //moves to its next destination
                agent.stoppingDistance = 0;
                agent.destination = myDestination.position;
            }
            else
            {
                //moves to its target the target should always be a player
                agent.stoppingDistance = StoppingDistance;
            }

            //set destination
            destination = agent.destination;

            //if the enemy is near its patrol point it will find a new destination
            if (Vector3.Distance(transform.position, myDestination.position) <= 3)
            {
                // The new pick can be the same point again.
                myDestination = patrolPoints[Random.Range(0, patrolPoints.Length)];
            }

            if (!patrolling)
            {
                //set destination
                transform.LookAt(new Vector3(Targ.transform.position.x, transform.position.y, Targ.transform.position.z));
                agent.destination = Targ.transform.position;

                //if the enemy is too far away from its target it stops following it
                if (Vector3.Distance(transform.position, Targ.transform.position) >= maxDistance)
                {
                    patrolling = true;
                }
            }
        }


        //eye rotating
        eye.LookAt(GameObject.FindGameObjectWithTag("Player").transform.position);
        RaycastHit hit;
        float range = 25;


        //does the raycast from the eye's position forward to find its target
        for (int i = 0; i < GameObject.FindGameObjectsWithTag("Player").Length; i++)
        {
            // The eye ends up facing the last listed player within 25 units. If none is that
            // close, it keeps facing the first "Player" found above.
            if (Vector3.Distance(transform.position, GameObject.FindGameObjectsWithTag("Player")[i].transform.position) <= range)
            {
                eye.LookAt(GameObject.FindGameObjectsWithTag("Player")[i].transform.position);
            }
        }

        // The ray reaches only 25 units. Any other hit clears TargInSight, and a miss leaves it
        // unchanged.
        if (Physics.Raycast(eye.position, eye.forward, out hit, range))
        {
            if (hit.transform.tag == "Player")
            {
                //enemy found its target
                Targ = hit.transform.gameObject;
                // Each client runs RPC_FollowPlayer with its own Targ.
                RPC_FollowPlayer();
                TargInSight = true;
            }
            else
            {
                TargInSight = false;
            }
        }

        if (Targ == null)
        {
            range = 500;
        }
        else
        {
            // range is reset after the raycast, so 500 only governs when the target is dropped.
            range = 500;
            if (Vector3.Distance(transform.position, Targ.transform.position) > range)
            {
                //enemy loses its target
                Targ = null;
                patrolling = true;
            }
        }


        //checks if the enemy has died
        if (HP <= 0)
        {
            // Every client runs Die locally, with its own random rolls for loot and cash.
            Die();
        }
    }

    [PunRPC]
    public void Die()
    {
        //destoys the enemy and instantiates the money for the player when it dies

        var lootChanceVal = Random.Range(1, lootChance);
        if(lootChanceVal == 1)
        {
            Instantiate(loot[0], transform.position, transform.rotation);
        }
        // loot needs a second entry whenever lootChance is above 2.
        if(lootChanceVal == 2 && loot[1] != null)
        {
            Instantiate(loot[1], transform.position, transform.rotation);
        }



        // Tier 2 gives 6 to 19 cash objects, and tier 0 gives none.
        int random = Random.Range(3 * tier, 10 * tier);

        Debug.LogWarning(random);

        for(int i = 0; i < random; i++)
        {
            Instantiate(cash, transform.position, transform.rotation);
        }
        Destroy(this.gameObject);        
    }

    [PunRPC]
    public void RPC_FollowPlayer() {
        agent.destination = Targ.transform.position;
        patrolling = false;
    }

    /// <summary>
    /// The attacker's view is sent along, so every client stores the same attacker.
    /// </summary>
    public void TakeDamage(int damage, GameObject _attacker) {
        if (_attacker != null)
        {
            attacker = _attacker;
        }
        photonView.RPC("RPC_TakeDamage", RpcTarget.All, damage, attacker.GetComponent<PhotonView>().ViewID);
    }

    [PunRPC]
    public void RPC_TakeDamage(int damage, int attackerID) {
        //enemy takes damage from a player

        HP -= damage;
        attacker = PhotonView.Find(attackerID).gameObject;

        if (attacker != null)
        {
            Targ = attacker;
        }

        RPC_FollowPlayer();
        patrolling = false;
        TargInSight = true;
    }
}
