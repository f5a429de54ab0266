/*
 * Spins a physics wheel around its local x axis from the arrow keys, and passes its spin rate,
 * scaled and clamped, to a material property on an optional renderer.
 */
using UnityEngine;

public class ExampleWheelController : MonoBehaviour 
{
	public float acceleration;
	private Rigidbody m_Rigidbody;
	public Renderer motionVectorRenderer;
	
	// Use this for initialization
	void Start ()
	{
	    m_Rigidbody = GetComponent<Rigidbody>();
	    m_Rigidbody.maxAngularVelocity = 100;
	}

    private static class Uniforms
    {
        internal static readonly int _MotionAmount = Shader.PropertyToID("_MotionAmount");
    }
	
	// Update is called once per frame
	void Update ()
	{
	    if (Input.GetKey(KeyCode.UpArrow))
	    {
	        // Up takes priority: when both arrows are held, only the Up torque is applied.
	        m_Rigidbody.AddRelativeTorque(new Vector3(-1f * acceleration, 0, 0));
	    }
	    else if (Input.GetKey(KeyCode.DownArrow))
	    {
            m_Rigidbody.AddRelativeTorque(new Vector3(1f * acceleration, 0, 0));
        }

	    // Negated and scaled, so an angular velocity x of -30 gives 0.3, which the clamp below
	    // caps at 0.25.
	    float f = -m_Rigidbody.angularVelocity.x / 100;

	    if (motionVectorRenderer != null)
	    {
            motionVectorRenderer.material.SetFloat(Uniforms._MotionAmount, Mathf.Clamp(f, -0.25f, 0.25f));
        }
	}
}
