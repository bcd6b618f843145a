/*
 * Holds named variables in a string-to-object dictionary; the indexer reads null for absent names,
 * and assigning null removes an existing entry.
 */
using System.Collections.Generic;

public class Context
{
	public Dictionary<string, object> vars;

	public Context()
	{
		vars = new Dictionary<string, object>();
	}

	public Context(Dictionary<string, object> vars)
	{
		// Copies the entries, so later changes to either dictionary do not affect the other.
		this.vars = new Dictionary<string, object>(vars);
	}

	private object Get(string varName)
	{
		if (vars.ContainsKey(varName))
			return vars[varName];
		return null;
	}

	private void Set(string varName, object value)
	{
		// Assigning null to a name that is absent stores a null entry instead of removing one.
		if (vars.ContainsKey(varName) && value == null)
			vars.Remove(varName);
		else
			vars[varName] = value;
	
	}

	public object this[string varName]
	{
		get { return Get(varName); }
		set { Set(varName, value); }
	}
}
