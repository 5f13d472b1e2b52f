namespace views {
/// <summary>
/// Base of the views: Create makes the objects, AdvanceTime updates them every frame and Remove
/// destroys them.
/// </summary>
public abstract class View {

	public abstract void Create();
	public abstract void Remove();
	public abstract void AdvanceTime(float dt);
}

}
