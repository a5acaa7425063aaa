/*
 * Extends Result with a disabled flag. Enable is true only when Ok is true and IsDisabled is
 * false, and ErrorDisable builds a failed result that is also disabled.
 */
namespace WellaVio 
{
    public class SecurityResult:Result
    {
        public bool IsDisabled { get; set; }

        public bool Enable => Ok && !IsDisabled;

        public static SecurityResult ErrorDisable(string p)
        {
            var r = SecurityResult.Error(p);
            r.IsDisabled = true;
            return r;
        }

        public new static SecurityResult Error(string p)
        {
            SecurityResult result = new SecurityResult();
            result.Ok = false;
            result.IsDisabled = false;
            result.Message = p;
            return result;
        }

        /// <summary>
        /// Unlike Result.NewOk, Message is left null here rather than set to an empty string.
        /// </summary>
        public new static SecurityResult NewOk()
        {
            SecurityResult result = new SecurityResult();
            result.Ok = true;
            result.IsDisabled = false;
            return result;
        }
    }
}
