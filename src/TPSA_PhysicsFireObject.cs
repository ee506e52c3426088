/*
 * A thrown or fired object that reacts to its first collision with a layer in CheckLayer. It
 * spawns the impact prefab and sound, then sends ReceiveDamage to each collider within DamageRange
 * that is not under a PlayerScript root, pushes their rigidbodies outward, and destroys itself.
 * impactStarted latches after the first qualifying contact, so later collisions do nothing.
 */
using UnityEngine;

public class TPSA_PhysicsFireObject : MonoBehaviour
{
	public Transform selfTransform;
	public Rigidbody SelfRigidBody;
	public TPSA_Damage DamageInformation;
	public AudioClip ImpactAudio;
	public GameObject ImpactPrefab;
	public float DamageRange = 50.0f;
	public LayerMask CheckLayer;
	private bool isOneTime;
	private bool impactStarted;


	private void OnEnable()
	{
		isOneTime = false;
	}

	// Use this for initialization
	void Start () 
    {
        selfTransform = transform;

        SelfRigidBody = GetComponent<Rigidbody>();
	}

    void OnCollisionEnter(Collision collision) 
    {
    	if(!impactStarted)
        {
            int layerCollided = collision.collider.gameObject.layer;

	        // Layer 8 gives bit 256, and the test passes only when CheckLayer has that bit set.
	        if((CheckLayer.value & (1 << layerCollided)) == (1 << layerCollided))
	        {
	        	impactStarted = true;
	            impactReaction();
	        }
       	}
    }

    void impactReaction()
	{
		Collider[] colliders = Physics.OverlapSphere(selfTransform.position, DamageRange);
        
        if(ImpactPrefab != null)
        {
		    Instantiate(ImpactPrefab, selfTransform.position, selfTransform.rotation);
		    Destroy(gameObject, 6.0f);
        }

        if(ImpactAudio != null)
        	TPSA_Utils.PlaySoundAtPosition(ImpactAudio, selfTransform.position, 1.0f, null, DamageRange);

        foreach(Collider col in colliders)
        {
	        if(col.transform.root.gameObject.GetComponent<PlayerScript>() == null)
	        {
	            // SendMessageUpwards lets a ReceiveDamage handler on the collider or any of its
	            // parents take the hit. DontRequireReceiver lets objects without a handler pass
	            // silently.
	            col.SendMessageUpwards("ReceiveDamage", DamageInformation, SendMessageOptions.DontRequireReceiver);
	            Rigidbody rb = col.GetComponent<Rigidbody>();
	        
	            if(rb == null)
	                continue;
	        
	            // Using VelocityChange makes the push ignore mass. It falls off with distance up
	            // to DamageRange, and the zero upward modifier adds no lift.
	            rb.AddExplosionForce(DamageInformation.Power, selfTransform.position, DamageRange, 0, ForceMode.VelocityChange);
	        }
        }

		Destroy(gameObject);
	}
}
