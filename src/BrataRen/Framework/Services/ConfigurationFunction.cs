/*
 * Defines a parameterless callback that returns a bool for a configuration step.
 */
namespace BrataRen.Framework.Services {
    public delegate bool ConfigurationFunction();
}
