namespace CalroVex.Mercury.GeneralUI.Annotations
{
    using System;

    /// <summary>
    /// Specifies how a symbol is used implicitly.
    /// </summary>
    [Flags]
    public enum ImplicitUseKindFlags
    {
        /// <summary>
        /// Default combines Access, Assign and InstantiatedWithFixedConstructorSignature, so it
        /// equals 7.
        /// </summary>
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,
        Access = 1,
        Assign = 2,
        InstantiatedWithFixedConstructorSignature = 4,
        /// <summary>
        /// Each member is a distinct bit so kinds can be combined with bitwise OR.
        /// </summary>
        InstantiatedNoFixedConstructorSignature = 8
    }

    /// <summary>
    /// Specifies which parts of a symbol are used implicitly.
    /// </summary>
    [Flags]
    public enum ImplicitUseTargetFlags
    {
        Default = Itself,
        Itself = 1,
        Members = 2,
        /// <summary>
        /// WithMembers equals 3, covering the symbol and its members.
        /// </summary>
        WithMembers = Itself | Members
    }
}
