// Stand-in for the Unity engine: colliders, rigidbodies, raycasts and a simple car physics step.
using System;
using System.Collections.Generic;

namespace UnityEngine;

/// <summary>
/// Physics is imitated only as far as driving a car needs. Rays test BoxColliders alone.
/// Physics.Step moves each active Rigidbody by its own car model, with no gravity and no
/// collisions. WheelColliders find the ground by raycast, not by a suspension simulation.
/// </summary>
public enum QueryTriggerInteraction
{
    UseGlobal,
    Ignore,
    Collide
}

public struct RaycastHit
{
    public Vector3 point, normal;
    public float distance;
    public Collider collider;

    public Transform transform => collider == null ? null : collider.transform;
}

public class Collider : Component
{
    public bool enabled = true;

    public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
}

// center and size are in the local space of its transform (rotation and scale included).
public class BoxCollider : Collider
{
    public Vector3 center;
    public Vector3 size = Vector3.one;

    public override Bounds bounds => new Bounds(center, size).Transformed(transform.localToWorldMatrix);

    // Exact ray (dir normalized) against the oriented box; a ray starting inside does not hit.
    internal bool Raycast(Vector3 origin, Vector3 dir, float maxDistance, out RaycastHit hit)
    {
        hit = default;
        Vector3 o = transform.InverseTransformPoint(origin), d = transform.InverseTransformPoint(origin + dir) - o;
        Vector3 lo = center - size * 0.5f, hi = center + size * 0.5f;
        float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
        int axis = -1;
        for (int i = 0; i < 3; i++)
        {
            if (Math.Abs(d[i]) < 1e-12f)
            {
                if (o[i] < lo[i] || o[i] > hi[i])
                    return false;
                continue;
            }
            float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
            if (Math.Min(t1, t2) > enter)
            {
                enter = Math.Min(t1, t2);
                axis = i;
            }
            exit = Math.Min(exit, Math.Max(t1, t2));
        }
        if (axis < 0 || enter > exit || enter < 0f || enter > maxDistance)
            return false;
        var n = new Vector3(axis == 0 ? 1f : 0f, axis == 1 ? 1f : 0f, axis == 2 ? 1f : 0f) * (d[axis] > 0f ? -1f : 1f);
        hit = new RaycastHit { point = origin + dir * enter, distance = enter, normal = (transform.rotation * n).normalized, collider = this };
        return true;
    }
}

public class WheelCollider : Collider
{
    public float radius = 0.5f;
    public float suspensionDistance = 0.3f;
    public float motorTorque, brakeTorque;
    public float steerAngle;

    public float rpm { get; internal set; }

    // A ray down of radius + suspensionDistance hits a box outside the wheel's own body.
    public bool isGrounded
    {
        get
        {
            var body = gameObject.GetComponentInParent<Rigidbody>();
            var own = body != null ? body.transform : transform.root;
            foreach (var hit in Physics.RaycastAll(transform.position, Vector3.down, radius + suspensionDistance, -1, QueryTriggerInteraction.Ignore))
            {
                if (!hit.transform.IsChildOf(own))
                    return true;
            }
            return false;
        }
    }
}

public class Rigidbody : Component
{
    public Vector3 velocity;
    public float mass = 1f;
    public Vector3 centerOfMass;
    [NonSerialized] private Vector3 force;

    // Accumulated until the next fixed step.
    public void AddForce(Vector3 f) => force += f;

    // No gravity. Grounded wheels drive and brake; any grounded wheel grips sideways; steering yaws the body.
    internal void Step(float dt)
    {
        Vector3 f = force;
        force = Vector3.zero;
        var tr = transform;
        Vector3 fwd = tr.forward, up = tr.up, right = tr.right;
        var wheels = Array.FindAll(GetComponentsInChildren<WheelCollider>(), w => w.enabled);
        float brake = 0f, steer = 0f, lo = float.MaxValue, hi = float.MinValue;
        int steering = 0;
        bool grounded = false;
        foreach (var w in wheels)
        {
            float along = Vector3.Dot(w.transform.position - tr.position, fwd);
            lo = Math.Min(lo, along);
            hi = Math.Max(hi, along);
            if (!w.isGrounded)
                continue;
            grounded = true;
            f += Quaternion.AngleAxis(w.steerAngle, up) * fwd * (w.motorTorque / w.radius);
            brake += w.brakeTorque / w.radius;
            if (w.steerAngle != 0f)
            {
                steer += w.steerAngle;
                steering++;
            }
        }
        float speed = velocity.magnitude;
        if (brake > 0f && speed > 0f)
            f -= velocity / speed * Math.Min(brake, speed * mass / dt);
        velocity += f / mass * dt;
        if (grounded)
            velocity -= right * Vector3.Dot(velocity, right);
        float forwardSpeed = Vector3.Dot(velocity, fwd);
        if (steering > 0)
        {
            float wheelBase = hi - lo < 0.1f ? 2.5f : hi - lo;
            var turn = Quaternion.AngleAxis(forwardSpeed * Mathf.Tan(steer / steering * Mathf.Deg2Rad) / wheelBase * dt * Mathf.Rad2Deg, up);
            tr.rotation = turn * tr.rotation;
            velocity = turn * velocity;
        }
        tr.position += velocity * dt;
        // Every wheel gets the same rpm, taken from the body's forward speed whether or not it
        // touches the ground, unlike Unity, where each wheel's spin comes from its own simulation.
        foreach (var w in wheels)
            w.rpm = forwardSpeed / (2f * Mathf.PI * w.radius) * 60f;
    }
}

public static class Physics
{
    public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = -5)
    {
        var hits = RaycastAll(origin, direction, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal);
        hitInfo = hits.Length > 0 ? hits[0] : default;
        return hits.Length > 0;
    }

    public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = -5) =>
        Raycast(origin, direction, out _, maxDistance, layerMask);

    // Against enabled BoxColliders of active scene objects whose layer is in the mask; nearest first.
    public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
    {
        // The trigger argument is ignored and only BoxColliders are tested; Unity tests every
        // collider type. Sorting by distance differs from Unity's RaycastAll, whose order is not
        // guaranteed.
        var hits = new List<RaycastHit>();
        foreach (var c in Host.components)
        {
            if (c is BoxCollider box && !box.destroyed && box.enabled && (layerMask & (1 << box.gameObject.layer)) != 0
                && box.gameObject.activeInHierarchy && box.Raycast(origin, direction.normalized, maxDistance, out var hit))
                hits.Add(hit);
        }
        hits.Sort((a, b) => a.distance.CompareTo(b.distance));
        return hits.ToArray();
    }

    /// <summary>
    /// Only moves bodies: overlaps are never resolved, so a body passes through colliders, unlike
    /// Unity's solver.
    /// </summary>
    internal static void Step(float dt)
    {
        foreach (var c in Host.components.ToArray())
        {
            if (c is Rigidbody body && !body.destroyed && body.gameObject.activeInHierarchy)
                body.Step(dt);
        }
    }
}
