using UnityEngine;

/// <summary>
/// What a popup button does: sends a message, with its parameter, to a target.
/// </summary>
public class ButtonAction
{
	private GameObject m_target;
	private string m_method;
	private object m_parameter;

	public void Init(GameObject target, string method, object parameter)
	{
		m_target = target;
		m_method = method;
		m_parameter = parameter;
	}

	public void Execute()
	{
		m_target.SendMessage(m_method, m_parameter);
	}
}
