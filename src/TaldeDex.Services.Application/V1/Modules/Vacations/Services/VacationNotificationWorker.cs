/*
 * Runs as a hosted background loop that drains a process-wide queue of vacation notification
 * items. Code that enqueues into the static Queue hands work to this loop. Each pass takes at most
 * one item, resolves the vacation request service from a fresh dependency-injection scope and
 * awaits the notification call before pausing.
 */
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using TaldeDex.Services.Application.V1.Modules.Vacations.Interface;
using TaldeDex.Services.Domain.Modules.Vacations.DTO;
using System.Collections.Concurrent;
using Microsoft.Extensions.DependencyInjection;

namespace TaldeDex.Services.Application.V1.Modules.Vacations.Services
{
    public class VacationNotificationWorker : BackgroundService
    {
        public static readonly ConcurrentQueue<VacationNotificationQueueItem> Queue = new();
        private readonly IServiceScopeFactory _scopeFactory;

        public VacationNotificationWorker(IServiceScopeFactory scopeFactory)
        {
            _scopeFactory = scopeFactory;
        }

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            while (!stoppingToken.IsCancellationRequested)
            {
                if (Queue.TryDequeue(out var item))
                {
                    // The scope is disposed when this if block ends, which releases the services
                    // resolved for this one item.
                    using var scope = _scopeFactory.CreateScope();
                    var vacationRequestService = scope.ServiceProvider.GetRequiredService<IVacationRequestService>();

                    await vacationRequestService.CreateRequestNotification(item.User, item.VacationRequest, false);
                }

                await Task.Delay(300); // Espera breve para no saturar (ajústalo si lo deseas)
            }
        }
    }

}
