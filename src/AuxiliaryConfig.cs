namespace EMParameter.AuxiliaryConfig
{
    /// <summary>
    /// The host program's auxiliary configuration. The host sets bDarkStyle before it creates its controls.
    /// </summary>
    public class AuxiliaryConfig
    {
        public static AuxiliaryParaConfig auxiliaryParaConfig = new AuxiliaryParaConfig();
    }

    public class AuxiliaryParaConfig
    {
        public AuxiliaryParameter auxiliaryParameter = new AuxiliaryParameter();
    }

    public class AuxiliaryParameter
    {
        public bool bDarkStyle = false;
    }
}
