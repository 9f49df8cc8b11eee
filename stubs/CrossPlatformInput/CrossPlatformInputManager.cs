// Replacement for Unity Standard Assets' CrossPlatformInput: named virtual axes that scripts
// register and write each frame; GetAxis reads a registered virtual axis, else the engine's Input.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        private static readonly Dictionary<string, VirtualAxis> virtualAxes = new Dictionary<string, VirtualAxis>();

        public static void RegisterVirtualAxis(VirtualAxis axis)
        {
            if (virtualAxes.ContainsKey(axis.name))
            {
                Debug.LogError("There is already a virtual axis named " + axis.name + " registered.");
                return;
            }
            virtualAxes.Add(axis.name, axis);
        }

        public static bool AxisExists(string name)
        {
            return virtualAxes.ContainsKey(name);
        }

        public static VirtualAxis VirtualAxisReference(string name)
        {
            VirtualAxis axis;
            return virtualAxes.TryGetValue(name, out axis) ? axis : null;
        }

        public static void UnRegisterVirtualAxis(string name)
        {
            if (name == null)
                throw new ArgumentNullException("name");
            virtualAxes.Remove(name);
        }

        public static float GetAxis(string name)
        {
            // The real manager asks its active input, standalone reading only Input and mobile
            // only virtual axes (adding a missing one); here a registered name wins and any other
            // name reads Input.
            VirtualAxis axis;
            if (virtualAxes.TryGetValue(name, out axis))
                return axis.GetValue;
            return Input.GetAxis(name);
        }

        public class VirtualAxis
        {
            private float value;

            public string name { get; private set; }

            public VirtualAxis(string name)
            {
                this.name = name;
            }

            public void Update(float value)
            {
                this.value = value;
            }

            public float GetValue
            {
                get { return value; }
            }
        }
    }
}
