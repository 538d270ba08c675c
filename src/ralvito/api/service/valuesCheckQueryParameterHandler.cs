/*
 * An empty authorization requirement and a handler for it. The handler reads the current request
 * through IHttpContextAccessor. When the route has a bid value, it converts that value to an int
 * and looks up the user's Name and PrimarySid claims. It then returns a completed task.
 */
using Microsoft.AspNetCore.Authorization;

namespace ralvito.api.service
{
    public class ValuesCheckQueryParamRequirement : IAuthorizationRequirement
    {
        public ValuesCheckQueryParamRequirement()
        {
        }
    }
    public class ValuesCheckQueryParameterHandler : AuthorizationHandler<ValuesCheckQueryParamRequirement>
    {
        private readonly IHttpContextAccessor _httpContextAccessor;
        public ValuesCheckQueryParameterHandler(IHttpContextAccessor httpContextAccessor)
        {
            this._httpContextAccessor = httpContextAccessor;
        }
        protected override Task HandleRequirementAsync(AuthorizationHandlerContext context, ValuesCheckQueryParamRequirement requirement)
        {
            var routeData = _httpContextAccessor.HttpContext.Request.RouteValues;
            // The RouteValueDictionary indexer gives null for a missing key, so routes without bid
            // skip the block.
            var value = routeData["bid"];
            if (value != null)
            {
                // A route value of "42" becomes 42; a non-numeric string throws FormatException.
                int queryParam = Convert.ToInt32(value);

                int[] StaffBusiness = new int[] { };
                // FirstOrDefault yields null when the user has no claim of that type.
                var ClaimStaffName = _httpContextAccessor.HttpContext
                    .User
                    .Claims
                    .Where(p => p.Type == System.Security.Claims.ClaimTypes.Name)
                    .FirstOrDefault();

                var ClaimStaffSID = _httpContextAccessor.HttpContext
                    .User
                    .Claims
                    .Where(p => p.Type == System.Security.Claims.ClaimTypes.PrimarySid)
                    .FirstOrDefault();

                if (ClaimStaffName != null)
                {
                    var StaffUserName = ClaimStaffName.Value;
                }



            }
            return Task.CompletedTask;
        }
    }
}
