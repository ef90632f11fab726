/*
 * A grenade thrown with physics impulses. It counts down once thrown, then explodes, damaging
 * players and zeroing guard health within radius before destroying itself.
 */
using UnityEngine;
using Photon.Pun;
using Photon.Realtime;


public class nadeScript : MonoBehaviourPun
{
    public Rigidbody rb;
    public float dropForce;

    public GameObject lHand;
    public GameObject rHand;

    public float timer;
    public float _timer;

    public bool thrown;

    public float radius;

    public GameObject explo;

    public AudioSource exploSource;
    public AudioClip exploClip;

    public GameObject audioSource;

    public void Throw()
    {
        rHand.SetActive(false);
        lHand.SetActive(false);
        rb.useGravity = true;

        // With dropForce 10 this gives an impulse of 5 up and 20 forward.
        rb.AddForce(transform.up * dropForce / 2, ForceMode.Impulse);
        rb.AddForce(transform.forward * dropForce * 2, ForceMode.Impulse);

        thrown = true;
    }

    public void Update()
    {
        if (thrown)
        {
            
            _timer += Time.deltaTime;
        }

        // This check runs even before a throw, so a timer of zero or less explodes on the first
        // frame.
        if (_timer >= timer)
        {
            // Unparents audioSource before Explode destroys this object, so that object is not
            // destroyed along with it.
            audioSource.transform.parent = null;
            Explode();
        }
    }

    public void Explode()
    {
        exploSource.PlayOneShot(exploClip);

        Instantiate(explo, transform.position, Quaternion.identity);
        Collider[] hitColliders = Physics.OverlapSphere(transform.position, radius);
        foreach (var hitCollider in hitColliders)
        {
            // Each collider found is checked on its own GameObject for PlayerMovement and
            // GuardScript.
            PlayerMovement player = hitCollider.GetComponent<PlayerMovement>();

            if(player != null)
            {
                player.TakeDamage(100);
            }
            
            GuardScript guard = hitCollider.GetComponent<GuardScript>();

            if (guard != null)
            {
                guard.HP = 0;
            }
        }

        Destroy(this.gameObject);
    }
    
}
