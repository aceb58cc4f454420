/*
 * Plain holder of three public strings, all null until assigned.
 */
using UnityEngine;

/// <summary>
/// Default data.
/// </summary>
public class DefaultData {
	public string name;
	public string theme;
	public string dialogue;

	public DefaultData() { 
		name = null;
		theme = null;
		dialogue = null;
	}
	
}
