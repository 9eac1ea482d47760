/*
 * Supplies parameter helpers: a deep copy, a symbol for the parameter's condition, and a
 * description built from that symbol and the value. Description calls ConditionTypeString and
 * stores its result back on the parameter, so reading a description also changes displayName.
 */
using System;
using System.Collections.Generic;
using osv_interlib;

namespace ObsaTec.OSV.Data
{
    public static class TestParamExtensions
    {
        public static interlib_parameter Clone(this interlib_parameter tp)
        {
            interlib_parameter cloneTP = new interlib_parameter();

            // allowedValues is copied into a new list, so edits to the copy's list leave the
            // source's untouched. A null list is not copied.
            if (tp.allowedValues != null)
            {
                cloneTP.allowedValues = new List<object>(tp.allowedValues);
            }

            cloneTP.displayName = tp.displayName;
            cloneTP.paramConditionType = tp.paramConditionType;
            cloneTP.paramIntValue = tp.paramIntValue;
            cloneTP.paramName = tp.paramName;
            cloneTP.paramStrValue = tp.paramStrValue;
            cloneTP.paramType = tp.paramType;
            cloneTP.ReadOnlyValue = tp.ReadOnlyValue;
            cloneTP.validationType = tp.validationType;
            cloneTP.paramOperator = tp.paramOperator;

            // A nested sub-parameter is cloned through its own Clone, so the copy does not share
            // it with the source.
            if (tp.osvSubParam != null)
            {
                cloneTP.osvSubParam = tp.osvSubParam.Clone();
            }

            return cloneTP;
        }

        /// <summary>
        /// Maps each handled condition type to a short symbol. Any other condition type returns an
        /// empty string.
        /// </summary>
        public static string ConditionTypeString(this interlib_parameter param)
        {
            String str = String.Empty;

            if (param.paramConditionType == Interlib_ConditionType.Interlib_CT_Equal)
            {
                str = "=";
            }
            else if (param.paramConditionType == Interlib_ConditionType.Interlib_CT_NotEqual)
            {
                str = "!=";
            }
            else if (param.paramConditionType == Interlib_ConditionType.Interlib_CT_MoreThan)
            {
                str = ">";
            }
            else if (param.paramConditionType == Interlib_ConditionType.Interlib_CT_LessThan)
            {
                str = "<";
            }
            else if (param.paramConditionType == Interlib_ConditionType.Interlib_CT_MoreThanOrEqual)
            {
                str = "~";
            }
            else if (param.paramConditionType == Interlib_ConditionType.Interlib_CT_LessThanorEqual)
            {
                str = "!~";
            }

            return str;
        }

        public static String Description(this osv_interlib.interlib_parameter parameter)
        {
            string desc = null;

            // val stays null for value types other than string and integer, which leaves just the
            // symbol and a trailing space.
            string val = null;
            if (parameter.paramType == Interlib_ConditionValueType.Interlib_CV_Str)
            {
                val = parameter.paramStrValue;
            }
            else if (parameter.paramType == Interlib_ConditionValueType.Interlib_CV_Int)
            {
                val = parameter.paramIntValue.ToString();
            }

            // For an Equal condition with integer value 5, this yields "= 5". The result also
            // overwrites displayName as a side effect.
            desc = string.Format("{0} {1}", parameter.ConditionTypeString(), val);
            parameter.displayName = desc;
            return desc;
        }
    }
}
