/// <summary>
/// A plain data holder whose constructor copies its five arguments into public fields, with element
/// set to Params.element.NONE when omitted.
/// </summary>
public class Skill
{
	public string key;

	public int energy_pt;

	public int min_level;

	public bool b_affect_me;

	public Params.element element;

	public Skill(string _key, int _energy_pt, int _min_level, bool _b_affect_me, Params.element _element = Params.element.NONE)
	{
		this.key = _key;
		this.energy_pt = _energy_pt;
		this.min_level = _min_level;
		this.element = _element;
		this.b_affect_me = _b_affect_me;
	}
}
