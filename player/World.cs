using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityStub;
using Object = UnityEngine.Object;

/// <summary>
/// The physics engine's part, plainly: the ground is the level plane of each active collider named
/// "Ground" (a race map), found by rays going down; rays also find the bodies (the cars), each a ball
/// around its place; collisions, triggers and the resting pose of a body are events that the player's
/// commands deliver.
/// </summary>
public static class World
{
    /// <summary>A body (a collider with a Rigidbody: a car) is taken as a ball of this radius around its place.</summary>
    private const float BodyRadius = 1.5f;

    /// <summary>Physics.Raycast's handler: the hits on the ground planes below the origin, and on the bodies that the ray
    /// passes from outside them (at the point of the ray nearest the body).</summary>
    public static RaycastHit[] Raycast(Vector3 origin, Vector3 direction, float maxDistance)
    {
        var ray = direction.normalized;
        var colliders = Object.FindObjectsOfType<Collider>();
        var bodies = colliders.Where(c => c.enabled && c.GetComponent<Rigidbody>() && (c.transform.position - origin).magnitude > BodyRadius)
            .Select(c => (collider: c, distance: Vector3.Dot(c.transform.position - origin, ray)))
            .Where(b => b.distance > 0f && (origin + ray * b.distance - b.collider.transform.position).magnitude <= BodyRadius)
            .Select(b => new RaycastHit { point = origin + ray * b.distance, distance = b.distance, collider = b.collider });
        return colliders.Where(c => c.enabled && c.name == "Ground" && ray.y < 0f && origin.y >= c.transform.position.y)
            .Select(c =>
            {
                var distance = (origin.y - c.transform.position.y) / -ray.y;
                return new RaycastHit { point = origin + ray * distance, distance = distance, collider = c };
            })
            .Concat(bodies)
            .ToArray();
    }

    /// <summary>collide A B SPEED: OnCollisionEnter on both (and on the body each belongs to), each with the other
    /// and their relative velocity: SPEED along the line between them (A's forward where they meet).</summary>
    public static void Collide(GameObject a, GameObject b, float speed)
    {
        var line = b.transform.position - a.transform.position;
        var velocity = (line.sqrMagnitude > 0f ? line.normalized : a.transform.forward) * speed;
        Deliver(a, "OnCollisionEnter", new Collision(b, velocity));
        Deliver(b, "OnCollisionEnter", new Collision(a, velocity * -1f));
    }

    /// <summary>trigger enter|leave A B: OnTriggerEnter / OnTriggerExit on both, each with the other's collider.</summary>
    public static void Trigger(bool enter, GameObject a, GameObject b)
    {
        var message = enter ? "OnTriggerEnter" : "OnTriggerExit";
        Contacts.Track(enter, a, b, true);
        Deliver(a, message, ColliderOf(b));
        Deliver(b, message, ColliderOf(a));
    }

    /// <summary>hold NAME N: a key held down, or a touch button pressed, for N frames.</summary>
    public static void Hold(string name, int frames)
    {
        if (Enum.TryParse(name, true, out KeyCode key))
        {
            for (var i = 0; i < frames; i++)
            {
                Host.PressKey(key);
                Host.Frame();
            }
            return;
        }
        var button = Find(name);
        var pointer = new PointerEventData(EventSystem.current);
        button.GetComponents<IPointerDownHandler>().ToList().ForEach(h => h.OnPointerDown(pointer));
        Host.Frames(frames);
        button.GetComponents<IPointerUpHandler>().ToList().ForEach(h => h.OnPointerUp(pointer));
    }

    /// <summary>place NAME X Y Z [RX RY RZ]: the pose a body has come to rest in (a car on its roof is RZ 180), at rest there.</summary>
    public static void Place(GameObject target, float[] pose)
    {
        target.transform.position = new Vector3(pose[0], pose[1], pose[2]);
        if (pose.Length >= 6)
        {
            target.transform.rotation = Quaternion.Euler(pose[3], pose[4], pose[5]);
        }
        var body = target.GetComponent<Rigidbody>();
        if (body)
        {
            body.velocity = Vector3.zero;
            body.angularVelocity = Vector3.zero;
        }
    }

    /// <summary>The first active object with that name, path end or tag.</summary>
    public static GameObject Find(string name)
    {
        var found = Host.SceneObjects.SelectMany(Descendants).FirstOrDefault(g => g.activeInHierarchy
            && (g.name == name || ("/" + Shell.PathOf(g.transform)).EndsWith("/" + name)))
            ?? GameObject.FindGameObjectWithTag(name);
        if (!found)
        {
            throw new ArgumentException("no active object " + name);
        }
        return found;
    }

    /// <summary>The words of a command; "quoted words" may hold spaces.</summary>
    public static string[] Words(string line)
    {
        return Regex.Matches(line, "\"([^\"]*)\"|(\\S+)").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value).ToArray();
    }

    public static float Number(string text)
    {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    /// <summary>To the object and to the body it belongs to, as the physics engine does.</summary>
    public static void Deliver(GameObject target, string message, object arg)
    {
        Host.SendMessageTo(target, message, arg);
        var body = target.GetComponentInParent<Rigidbody>();
        if (body && body.gameObject != target)
        {
            Host.SendMessageTo(body.gameObject, message, arg);
        }
    }

    private static Collider ColliderOf(GameObject target)
    {
        return target.GetComponent<Collider>() ?? target.GetComponentInChildren<Collider>();
    }

    private static IEnumerable<GameObject> Descendants(GameObject go)
    {
        yield return go;
        foreach (Transform child in go.transform)
        {
            foreach (var below in Descendants(child.gameObject))
            {
                yield return below;
            }
        }
    }
}
