/*
 * Quest asset whose progress is the value of the event variable named by its Variable. That value
 * picks the current step, gives a completion percent, and marks the quest complete once it reaches
 * the last step index. Name and step descriptions pass through GetLocalizedFieldOrDefault on read.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(menuName = "Sybevik/Data/Quests/Quest Data")]
public class QuestData : ScriptableObject, IIdentifiable
{
	[SerializeField]
	private string m_id;

	[SerializeField]
	private string m_name;

	[SerializeField]
	private Variable m_variable;

	[SerializeField]
	private LocationData m_questLocation;

	[SerializeField]
	private Sprite m_questIcon;

	[SerializeField]
	private List<QuestStep> m_steps;

	/// <summary>
	/// New assets start with a placeholder id and name and an empty step list.
	/// </summary>
	public QuestData()
	{
		m_id = "default id";
		m_name = "default name";
		m_steps = new List<QuestStep>();
	}

	public string ID
	{
		get
		{
			return m_id;
		}
		set
		{
			m_id = value;
		}
	}

	public string Name
	{
		get
		{
			return m_name.GetLocalizedFieldOrDefault();
		}
		set
		{
			m_name = value;
		}
	}

	public List<QuestStep> Steps
	{
		get
		{
			return m_steps;
		}
		set
		{
			m_steps = value;
		}
	}

	public Variable Variable
	{
		get
		{
			return m_variable;
		}
		set
		{
			m_variable = value;
		}
	}

	public LocationData QuestLocation
	{
		get
		{
			return m_questLocation;
		}
		set
		{
			m_questLocation = value;
		}
	}

	public Sprite QuestIcon
	{
		get
		{
			return m_questIcon;
		}
		set
		{
			m_questIcon = value;
		}
	}

	/// <summary>
	/// Index of the last step: 4 for five steps, and -1 for an empty list.
	/// </summary>
	public int CompletedStepIndex
	{
		get
		{
			return Steps.Count - 1;
		}
	}

	/// <summary>
	/// With three steps, value 1 returns Steps[1], and values of 3 or more return the last step; an
	/// empty list throws.
	/// </summary>
	public QuestStep GetCurrentStep()
	{
		int variableValue = GameUtils.EventData.GetVariableValue(Variable.name);
		if (variableValue < Steps.Count)
		{
			return Steps[variableValue];
		}
		return Steps[Steps.Count - 1];
	}

	public int GetCompletedPercent()
	{
		int variableValue = GameUtils.EventData.GetVariableValue(Variable.name);
		// Example: value 2 with 5 steps gives 2 / 4 = 50 percent. A single-step quest divides by
		// one, and values past the last step exceed 100.
		float percent = (float)variableValue / Mathf.Max(Steps.Count - 1, 1);
		percent *= 100f;
		return (int)percent;
	}

	/// <summary>
	/// Five steps complete at value 4; with no steps the index is -1, so any value of zero or more
	/// counts as complete.
	/// </summary>
	public bool IsQuestCompleted()
	{
		int variableValue = GameUtils.EventData.GetVariableValue(Variable.name);
		return variableValue >= CompletedStepIndex;
	}
}

[System.Serializable]
public class QuestStep
{
	[SerializeField]
	private LocationData m_stepLocation;

	[SerializeField]
	private string m_stepDescription;

	public LocationData StepLocation
	{
		get
		{
			return m_stepLocation;
		}
	}

	public string StepDescription
	{
		get
		{
			return m_stepDescription.GetLocalizedFieldOrDefault();
		}
	}
}
