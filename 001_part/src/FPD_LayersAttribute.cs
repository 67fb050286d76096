/*
 * Declares a data-free PropertyAttribute that only marks serialized fields for Unity's inspector.
 */
using UnityEngine;

public class FPD_LayersAttribute : PropertyAttribute
{
    public FPD_LayersAttribute() { }
}
