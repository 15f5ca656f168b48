/*
 * The fields that SaperionMaskDefinitionHandler reads from a mask definition, in document order.
 * Two fields are equal when their names are.
 */
using System;
using System.Collections.ObjectModel;

namespace Torderel.PeldeRel.Shared.Saperion.Presentation
{
    public class PeldeRelMaskModel
    {
        public FieldCollection FieldCollection { get; } = new FieldCollection();
    }

    public class FieldCollection : Collection<Field>
    {
        public void AddField(Field field)
        {
            Add(field);
        }
    }

    public class Field
    {
        public string FieldName { get; set; }
        public string DefaultPreset { get; set; }

        public override bool Equals(object obj)
        {
            return obj is Field other && string.Equals(FieldName, other.FieldName, StringComparison.Ordinal);
        }

        public override int GetHashCode()
        {
            return FieldName?.GetHashCode() ?? 0;
        }
    }
}
