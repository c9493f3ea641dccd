/*
 * Wraps a workflow state machine for one entity so callers can create, withdraw and move the
 * entity through transitions, with an optional validation step before each transition. The
 * constructor fills in default state machine and storage services in the service locator when none
 * are registered, then resolves the machine and starts it on the entity. A static counter and a
 * static ManualResetEvent make a new facade wait while another facade of the same TEntity and TKey
 * is counted as executing. Dispose releases that wait. Callers are expected to construct, call the
 * transition methods, then Dispose, because the counter only drops in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.SystemFacade.Exceptions;
using Lannorex.ContentManagementFramework.SystemFacade.Workflow;
using Lannorex.DomainFramework.Common;
using Lannorex.DomainFramework.Common.Exceptions;
using Lannorex.DomainFramework.Common.Locator;
using Lannorex.DomainFramework.ValidationService;

namespace Lannorex.ContentManagementFramework.BizFacade.Workflow
{
    public class CmsWorkflowFacade<TEntity, TKey> : IDisposable
        where TEntity : class, IWorkflowEntityObject<TKey>
        where TKey : IComparable<TKey>, IEquatable<TKey>
    {
        //Объект синхронизации критической секции для рабочих потоков
        private static ManualResetEvent _gearBox = new ManualResetEvent(false);

        //Счетчик, показывающий количество используемых в данный момент рабочих потоков
        private static int _countOfExecuting = 0;

        //Время ожидания рабочих потоков в синхронизированной секции
        private int _waitSyncTime;

        private ICmsWorkflowStateMachine<TEntity, TKey> _workflowMachine;
        private ICmsWorkflowValidationService<TEntity, TKey> _workflowValidationService;

        private TEntity _entity;
        public int WaitSyncTime
        {
            get { return _waitSyncTime; }
            set { _waitSyncTime = value; }
        }

        public CmsWorkflowState CurrentState
        {
            get { return _workflowMachine.CurrentWorkflowState; }
        }


        public CmsWorkflowFacade(TEntity entity)
        {
            // Set before the wait below, so the constructor always waits up to 30000 ms.
            // WaitSyncTime is read nowhere else in this class, so assigning it after construction
            // changes no wait here.
            WaitSyncTime = 30000;
            
            //Вставляем синхронизацию потока
            //Если выполняется другой поток, то ждем пока выполниться другой поток
            //Переход закончен, продолжаем дальше работать
            if (_countOfExecuting > 0)
            {
                // Returns when Dispose signals the event or when the timeout passes. Construction
                // continues in either case.
                _gearBox.WaitOne(WaitSyncTime);
            }
            // Resets the event so the next constructor blocks until this instance is disposed.
            _gearBox.Reset();
            


            // A default is set only when none exists, so a state machine registered by the
            // application takes precedence.
            if (!DependencyServiceLocator.Current.IsDefaultServiceRegistered<ICmsWorkflowStateMachine<TEntity, TKey>>())
            {
                DependencyServiceLocator.Current.SetDefaultService<ICmsWorkflowStateMachine<TEntity, TKey>>(new BaseApprovalWorkflowService<TEntity, TKey>());
            }

            if (!DependencyServiceLocator.Current.IsDefaultServiceRegistered<ICmsWorkflowStorageService<TEntity, TKey>>())
            {
                DependencyServiceLocator.Current.SetDefaultService<ICmsWorkflowStorageService<TEntity, TKey>>(new WorkflowStorageService<TEntity, TKey>());
            }


            // The validation service is optional. When it is absent, _workflowValidationService
            // stays null and Validate does nothing.
            if (DependencyServiceLocator.Current.IsRegistered<ICmsWorkflowValidationService<TEntity, TKey>>())
            {
                _workflowValidationService = DependencyServiceLocator.Current.GetInstance<ICmsWorkflowValidationService<TEntity, TKey>>();
            }

            _entity = entity;
            _workflowMachine = DependencyServiceLocator.Current.GetInstance<ICmsWorkflowStateMachine<TEntity, TKey>>();
            _workflowMachine.Start(entity);

            _countOfExecuting++;
        }

        public void Create(DateTime? approvalDeadline, DateTime? reviewDeadline)
        {
            _workflowMachine.Create(approvalDeadline, reviewDeadline);
        }

        public void Withdraw()
        {
            _workflowMachine.Withdraw();
        }

        public Dictionary<int, string> GetAvailableTransitions()
        {
            // ToDictionary throws ArgumentException if two available transitions share a
            // TransitionId.
            return _workflowMachine.AvailableTransitions.ToDictionary(p => p.TransitionId, p => p.TransitionTitle);
        }

        public void MakeTransition(int transitionId, string notes, int? assignedUserId = null)
        {

            // Only the transitions the machine offers in its current state are searched. An id
            // that is not offered raises NotSupportedException.
            var transition = _workflowMachine.AvailableTransitions
                                                       .FirstOrDefault(p => p.TransitionId == transitionId);

            if (transition != null)
            {
                MakeTransition(transition, notes, assignedUserId);
            }
            else
            {
                throw new NotSupportedException();
            }
        }

        public void MakeTransition(CmsWorkflowStateTransition transition, string notes,  int? assignedUserId = null)
        {
            Guard.ArgumentNotNull(transition, "transition");
            // Runs outside the try block, so a ValidationException reaches the caller unwrapped,
            // and the machine is never called when validation fails.
            Validate(transition);

            try
            {
                _workflowMachine.MakeTransition(transition, notes, assignedUserId);
            }
            catch (Exception e)
            {
                // Any machine error becomes a WorkflowException that carries only a message. It
                // uses the inner exception's message when there is one, otherwise the exception's
                // own message. The original exception object is not attached.
                throw new WorkflowException(e.InnerException != null ? e.InnerException.Message : e.Message);
            }


        }

        private void Validate(CmsWorkflowStateTransition transition)
        {
            if (_workflowValidationService != null)
            {
                var result = _workflowValidationService.Validate(_entity, transition);

                if (!result.IsValid)
                {
                    throw new ValidationException(result.ValidationMessage);
                }
            }
        }


        /// <summary>
        /// Must run once per constructed facade. It decrements the shared counter and signals the
        /// event, which releases a constructor blocked in WaitOne. After it runs, CurrentState and
        /// the transition methods see a null machine.
        /// </summary>
        public void Dispose()
        {
            _workflowMachine.Dispose();
            _workflowMachine = null;
            _countOfExecuting--;
            _gearBox.Set();
        }
    }

}
