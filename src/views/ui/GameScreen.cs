/*
 * Defines the lifecycle each screen implements: Initialize with controller and data, then Open,
 * Close and a per-frame AdvanceTime.
 */
using datas;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using references;

namespace views.ui
{
	public abstract class GameScreen
	{
		public AppData appData;
		public AppController appController;

		public abstract void Initialize(AppController appController, AppData appData);
		public abstract void Open ();
		public abstract void Close();
		public abstract void AdvanceTime(float dt);
	} 
}
