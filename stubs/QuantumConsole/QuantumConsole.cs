// Stand-in for Quantum Console (QFSW.QC): the console component of the scene. It has no window; a typed line goes
// through InvokeCommand, and the output goes to the log.
using UnityEngine;

namespace QFSW.QC
{
	public class QuantumConsole : MonoBehaviour
	{
		public static QuantumConsole Instance { get; private set; }

		// Headless, the console window is never opened.
		public bool IsActive { get; private set; }

		public void Deactivate() => IsActive = false;

		public object InvokeCommand(string command) => QuantumConsoleProcessor.InvokeCommand(command);

		private void Awake()
		{
			Instance = this;
		}

		private void OnDestroy()
		{
			if (Instance == this) Instance = null;
		}
	}
}
