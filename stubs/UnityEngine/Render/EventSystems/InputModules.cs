// Stand-in for UnityEngine.EventSystems' StandaloneInputModule (engine; not the real library). Its EventSystem
// runs it each frame, reading the pads where Unity reads its Input axes: a fresh D-pad or left-stick direction on
// any pad moves the selection to the nearest active, interactable Selectable that way (a selected Slider takes
// left/right as its value), and a fresh A submits the selected object (a Button clicks, a Toggle flips).
using UnityEngine.UI;
using XInputDotNetPure;

namespace UnityEngine.EventSystems
{
    public class StandaloneInputModule : MonoBehaviour
    {
        public bool forceModuleActive;

        float m_MoveDeadZone = 0.6f;
        readonly Vector3[] m_LastMove = new Vector3[4];
        readonly bool[] m_LastSubmit = new bool[4];

        // As Unity's Process: a move is sent first, and a submit only on a frame without one.
        internal void Process(EventSystem es)
        {
            bool moved = false, submit = false;
            for (int i = 0; i < 4; i++)
            {
                GamePadState s = GamePad.GetState((PlayerIndex)i);
                Vector3 dir = Direction(s);
                bool a = s.Buttons.A == ButtonState.Pressed;
                if (!moved && dir != Vector3.zero && dir != m_LastMove[i]) { moved = true; Move(es, dir); }
                submit |= a && !m_LastSubmit[i];
                m_LastMove[i] = dir;
                m_LastSubmit[i] = a;
            }
            if (!moved && submit) Submit(es.currentSelectedGameObject);
        }

        // The D-pad, else the left stick; the larger axis wins, and nothing inside the dead zone.
        Vector3 Direction(GamePadState s)
        {
            float x = s.ThumbSticks.Left.X, y = s.ThumbSticks.Left.Y;
            if (s.DPad.Left == ButtonState.Pressed) x = -1f; else if (s.DPad.Right == ButtonState.Pressed) x = 1f;
            if (s.DPad.Down == ButtonState.Pressed) y = -1f; else if (s.DPad.Up == ButtonState.Pressed) y = 1f;
            if (x * x + y * y < m_MoveDeadZone * m_MoveDeadZone) return Vector3.zero;
            return Mathf.Abs(x) > Mathf.Abs(y) ? new Vector3(Mathf.Sign(x), 0f) : new Vector3(0f, Mathf.Sign(y));
        }

        // Selectable.OnMove with automatic navigation: the best-scored Selectable ahead (closest and most
        // in line), a horizontal Slider's step of a tenth of its range instead.
        static void Move(EventSystem es, Vector3 dir)
        {
            GameObject go = es.currentSelectedGameObject;
            Selectable from = go != null ? go.GetComponent<Selectable>() : null;
            if (from == null || !from.isActiveAndEnabled) return;
            if (from is Slider slider && from.interactable && dir.y == 0f) { slider.value += dir.x * 0.1f; return; }
            Selectable best = null;
            float bestScore = float.NegativeInfinity;
            foreach (Selectable s in FindObjectsOfType<Selectable>())
            {
                if (s == from || !s.isActiveAndEnabled || !s.interactable) continue;
                Vector3 v = s.transform.position - from.transform.position;
                float dot = Vector3.Dot(dir, v);
                if (dot <= 0f) continue;
                float score = dot / v.sqrMagnitude;
                if (score > bestScore) { bestScore = score; best = s; }
            }
            if (best != null) es.SetSelectedGameObject(best.gameObject);
        }

        static void Submit(GameObject go)
        {
            Selectable s = go != null ? go.GetComponent<Selectable>() : null;
            if (s == null || !s.isActiveAndEnabled || !s.interactable) return;
            if (s is Button b) b.onClick.Invoke();
            else if (s is Toggle t) t.isOn = !t.isOn;
        }
    }
}
