/*
 * A message carrying an ordered list of options; the constructor creates the list so AddOption
 * works at once, and removing an option not in the list does nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChoiceMessageData : BaseMessageData
{
    [SerializeField]
    private List<OptionField>   m_options = null;

    public ChoiceMessageData() : base()
    {
        m_options = new List<OptionField>();
    }

    public List<OptionField>    Options { get { return m_options; } }

    public void AddOption(OptionField option)
    {
        m_options.Add(option);
    }

    public void RemoveOption(OptionField option)
    {
        if (!m_options.Contains(option))
            return;

        m_options.Remove(option);
    }
}
