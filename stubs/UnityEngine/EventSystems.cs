// Stand-in for the engine's UnityEngine.EventSystems.EventSystem: it keeps the selected object. The first
// enabled one is current. No input is read and no events are sent; on its first frame after being enabled
// it selects firstSelectedGameObject when nothing is selected, as an input module does when it starts.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems {
	public class EventSystem : MonoBehaviour {
		static readonly List<EventSystem> enabledSystems = new List<EventSystem>();
		[NonSerialized] GameObject selected;
		[NonSerialized] bool moduleStarted;

		static EventSystem() {
			EngineHooks.WorldReset += () => enabledSystems.Clear();
		}

		public static EventSystem current {
			get { return enabledSystems.Count > 0 ? enabledSystems[0] : null; }
		}

		public GameObject firstSelectedGameObject { get; set; }

		public GameObject currentSelectedGameObject {
			get { return selected; }
		}

		public bool sendNavigationEvents { get; set; } = true;

		public void SetSelectedGameObject(GameObject selected) {
			this.selected = selected;
		}

		internal override void EngineEnabledChanged(bool enabled) {
			if (!enabled) {
				enabledSystems.Remove(this);
				moduleStarted = false;
			} else if (!enabledSystems.Contains(this)) {
				enabledSystems.Add(this);
			}
		}

		void Update() {
			if (current != this || moduleStarted) return;
			moduleStarted = true;
			if (selected == null) SetSelectedGameObject(firstSelectedGameObject);
		}
	}
}
