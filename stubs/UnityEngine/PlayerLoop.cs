// A plain stand-in of the Unity engine's player loop, for running these scripts without Unity:
// one frame of what Unity does for them.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        public static void Step(params KeyCode[] keys)
        {
            Input.heldBefore = Input.held;
            Input.held = new HashSet<KeyCode>(keys);
            if (SceneManager.LoadPending()) touching.Clear();

            List<Behaviour> behaviours = Active().SelectMany(g => g.components.OfType<Behaviour>()).ToList();
            foreach (Behaviour b in behaviours.Where(b => !b.awoken)) { b.awoken = true; Send(b, "Awake"); }
            foreach (Behaviour b in behaviours.Where(b => !b.started)) { b.started = true; Send(b, "Start"); }
            foreach (Behaviour b in behaviours)
            {
                if (b.enabled && b.gameObject.activeInHierarchy) Send(b, "Update");
            }

            // triggers: enabled 2D colliders of active objects touch while their x are less than 1 apart
            List<Collider2D> colliders = Active().Select(g => g.GetComponent<Collider2D>()).Where(c => c != null && c.enabled).ToList();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    // Touching here means only that the x values are less than 1 apart, whatever
                    // the collider's size or y, and needs no Rigidbody2D. Unity tests the real
                    // shapes and sends trigger messages only when one side has a Rigidbody2D.
                    if (System.Math.Abs(colliders[i].transform.position.x - colliders[j].transform.position.x) < 1) now.Add((colliders[i], colliders[j]));
                }
            }
            foreach ((Collider2D a, Collider2D b) in now.Except(touching).ToList()) Touch(a, b, "OnTriggerEnter2D");
            foreach ((Collider2D a, Collider2D b) in touching.Except(now).ToList()) Touch(a, b, "OnTriggerExit2D");
            touching = now;
        }

        static List<GameObject> Active() => GameObject.scene.Where(g => g.activeInHierarchy).ToList();

        static void Touch(Collider2D a, Collider2D b, string message)
        {
            foreach (Behaviour behaviour in a.gameObject.components.OfType<Behaviour>().ToList()) Send(behaviour, message, b);
            foreach (Behaviour behaviour in b.gameObject.components.OfType<Behaviour>().ToList()) Send(behaviour, message, a);
        }

        // found by name, as Unity does: the scripts' methods are private
        static void Send(Behaviour behaviour, string message, params object[] args)
        {
            behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, args);
        }
    }
}
