namespace controllers
{
	/// <summary>
	/// Base of the controllers, which the app advances every frame by the frame time.
	/// </summary>
	public abstract class Controller
	{
		public abstract void AdvanceTime(float dt);
	}
}
