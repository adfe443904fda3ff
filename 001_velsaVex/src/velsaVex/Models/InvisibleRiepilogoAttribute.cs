using System;

namespace velsaVex.Models
{
    /// <summary>Marks a model property that is left out of the summary and of the columns the data exchange writes.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class InvisibleRiepilogoAttribute : Attribute
    {
    }
}
