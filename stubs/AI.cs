// Stand-in for the Unity engine's navigation: the nav mesh is the flat floor at y = 0.

namespace UnityEngine.AI;

public struct NavMeshHit
{
    public Vector3 position;
}

public static class NavMesh
{
    // The point dropped onto the floor.
    public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
    {
        hit = new NavMeshHit { position = new(sourcePosition.x, 0, sourcePosition.z) };
        return true;
    }
}

// Walks straight toward its destination at speed, facing where it goes.
public class NavMeshAgent : Behaviour
{
    public float speed = 3.5f;
    Vector3? destination;

    public bool SetDestination(Vector3 target)
    {
        destination = target;
        return true;
    }

    void Simulate()
    {
        if (destination is not Vector3 d) return;
        Vector3 way = d - transform.position;
        way.y = 0;
        if (way.magnitude < 1e-4f) return;
        transform.rotation = Quaternion.LookRotation(way);
        transform.position += Vector3.ClampMagnitude(way, speed * Time.deltaTime);
    }
}
