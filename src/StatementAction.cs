/// <summary>
/// Action base with two options, True and False, added after the base options.
/// </summary>
public class StatementAction : BaseAction
{
    public override void InitializeOptions()
    {
        base.InitializeOptions();

        m_options.Add(new OptionField("True"));
        m_options.Add(new OptionField("False"));
    }
}
