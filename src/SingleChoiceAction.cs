/// <summary>
/// Action base that adds a single option named Default after the base options are set up.
/// </summary>
public class SingleChoiceAction : BaseAction
{
    public override void InitializeOptions()
    {
        base.InitializeOptions();

        m_options.Add(new OptionField("Default")); 
    }
}
