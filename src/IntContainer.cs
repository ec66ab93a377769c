/// <summary>
/// Coroutines cannot take ref or out parameters, so this object carries the int back.
/// </summary>
public class IntContainer{
	public int v;
	public IntContainer() {
		this.v=0;
	}
}
