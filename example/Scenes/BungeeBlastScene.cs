// Scene builder (to be written).
using UnityEngine;

namespace Example
{
    public static class BungeeBlastScene
    {
        public static void Build()
        {
            Common.MainCamera(new Vector3(0f, 0f, -60f));
        }
    }
}
