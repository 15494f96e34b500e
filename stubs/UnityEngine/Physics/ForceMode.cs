// Stand-in for Unity's ForceMode: how Rigidbody.AddForce/AddTorque apply their vector.
namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,          // mass-dependent, over the step
        Impulse = 1,        // mass-dependent, at once
        VelocityChange = 2, // mass-independent, at once
        Acceleration = 5    // mass-independent, over the step
    }
}
