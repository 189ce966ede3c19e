/*
 * Extends the base option setup by appending an option named "Default".
 */
using UnityEngine;

public class MultipleChoiceAction : BaseAction
{
    public override void InitializeOptions()
    {
        base.InitializeOptions();
        m_options.Add(new OptionField("Default"));
    }
}
