/*
 * Carries the overwrite parameter list and the chosen action for a SAS sanitize command, with no
 * logic of its own.
 */
using ObsaTec.Types;
using ObsaTec.AppLogging;
using ObsaTec.ExceptionHandlers;
using ObsaTec.CustomClasses;
using ObsaTec.AbstractFactory;

namespace ObsaTec.SAS
{
    /// <summary>
    /// Sanitize command parameters object.
    /// </summary>
    public class SASSanitizeArgs : CommandArgs
    {
        public SanitizeOverwriteParameterList parameterList;
        public SanitizeAction sanitizeAction;
    }
}
