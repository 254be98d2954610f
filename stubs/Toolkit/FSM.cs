// Stand-in for the studio toolkit's Rentetor.Tools.FSM: state controllers, conditions and transition steps, in their smallest working form.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Rentetor.Tools.FSM
{
	/// <summary> A behaviour tied to one state: the state is active while the component is enabled. </summary>
	public abstract class StateController : MonoBehaviour
	{
		protected abstract void Activate();
		protected abstract void Deactivate();
		protected abstract void CleanUp();
		protected virtual void AdditionalRegister(bool toggle) { }
		protected virtual void UpdateController() { }

		private void OnEnable()
		{
			AdditionalRegister(true);
			Activate();
		}

		private void Update() => UpdateController();

		private void OnDisable()
		{
			Deactivate();
			AdditionalRegister(false);
		}

		private void OnDestroy() => CleanUp();
	}

	public abstract class FsmCondition : ScriptableObject
	{
		public abstract bool IsValid();
	}

	/// <summary> A step executed when a transition fires. </summary>
	public abstract class TransitionView : MonoBehaviour
	{
		protected abstract IEnumerator GetRun();

		/// <summary> Runs the step to its end, nested routines included; the FSM calls it when the transition fires. </summary>
		public void Run() => RunToEnd(GetRun());

		private static void RunToEnd(IEnumerator routine)
		{
			while (routine.MoveNext())
			{
				if (routine.Current is IEnumerator nested) RunToEnd(nested);
			}
		}
	}
}

namespace Rentetor.Tools.Extensions
{
	public static class ListExtensions
	{
		public static T First<T>(this IList<T> list) => list.Count > 0 ? list[0] : default;
	}
}
