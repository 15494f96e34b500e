// Stand-in for Unity's UnityEngine.UI.BaseVertexEffect: changes the vertices of the Graphic on its object.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [ExecuteInEditMode]
    public abstract class BaseVertexEffect : UIBehaviour
    {
        protected Graphic graphic { get { return GetComponent<Graphic>(); } }

        public abstract void ModifyVertices(List<UIVertex> verts);

        internal override void EngineEnable() { Refresh(); }
        internal override void EngineDisable() { Refresh(); }

        private void Refresh()
        {
            Graphic g = graphic;
            if (g != null) g.SetVerticesDirty();
        }
    }
}
