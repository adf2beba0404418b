using Microsoft.JSInterop;

namespace EvvoTia.Services
{
    public sealed class TimezoneService
    {
        private readonly IJSRuntime _jSRuntime;
        public TimezoneService(IJSRuntime jSRuntime)
        {
            _jSRuntime = jSRuntime;
        }


        public async Task<DateTime> GetLocalDateTime(DateTime dateTime)
        {
            //The offset in force at that date, so a date in the other daylight-saving period gets its own
            var timezoneOffsetInMins = await _jSRuntime.InvokeAsync<int>("getTimezoneOffset", DateTime.SpecifyKind(dateTime, DateTimeKind.Utc));
            return dateTime.AddMinutes(-1 * timezoneOffsetInMins);
        }
    }
}
