using UnityEngine;

namespace WELDAREX.Extand
{
    /// <summary>
    /// A behaviour an object can carry out (move, turn, scale, keep inside, highlight ...):
    /// GameobjectBehavious is the base of them all.
    /// </summary>
    public interface IBehavious
    {
        /// <summary>The object the behaviour acts on.</summary>
        GameObject Obj { get; set; }

        /// <summary>Carries the behaviour out.</summary>
        void ExecuteBehavious();

        /// <summary>Runs after the behaviour was carried out.</summary>
        void PhyExecuteBehavious();

        /// <summary>Changes the behaviour's parameter.</summary>
        void ChangeObjParam<T>(T t);

        /// <summary>Changes the behaviour's parameters (input and result kinds).</summary>
        void ChangeObjParam<U, V>(U u, V v);
    }
}
