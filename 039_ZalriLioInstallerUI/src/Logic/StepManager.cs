/*
 * Keeps a wizard's pages as a doubly linked chain of Step objects, in the order AddStep receives
 * them, with a dictionary for lookup by StepEnum. Each navigation method finds a target step and
 * passes it to GoToStep. GoToStep makes the target Visible, collapses the previously visible step
 * and raises StepChanged. Views read each page's state through GetStepVisibility. Steps must be
 * added before any navigation call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace ZalriLio.Installer.UI.Logic
{
    public class StepManager
    {
        public event EventHandler<StepChangedEventArgs> StepChanged;

        /// <summary>
        /// Returns Collapsed for a type that was never added, so unregistered pages stay hidden.
        /// </summary>
        public Visibility GetStepVisibility(StepEnum stepType)
        {
            return GetStep(stepType)?.Visibility ?? Visibility.Collapsed;
        }

        private Step m_FirstStep;

        private Step m_LastStep;

        private readonly Dictionary<StepEnum, Step> m_StepsDictionary;

        public StepManager()
        {
            m_StepsDictionary = new Dictionary<StepEnum, Step>();
        }

        /// <summary>
        /// Appends the step after the current last one and links both directions; the first call
        /// also sets m_FirstStep. Dictionary.Add throws on a repeated StepType, and by then the
        /// links above are already set.
        /// </summary>
        public void AddStep(Step step)
        {
            if (m_FirstStep == null)
            {
                m_FirstStep = step;
            }

            step.PreviousStep = m_LastStep;
            if (m_LastStep != null)
            {
                m_LastStep.NextStep = step;
            }
            m_LastStep = step;

            m_StepsDictionary.Add(step.StepType, step);
        }

        /// <summary>
        /// Throws NullReferenceException when no step has been added.
        /// </summary>
        public void GoToFirstStep()
        {
            GoToStep(m_FirstStep.StepType);
        }

        /// <summary>
        /// Throws NullReferenceException when no step has been added.
        /// </summary>
        public void GoToLastStep()
        {
            GoToStep(m_LastStep.StepType);
        }

        /// <summary>
        /// For the first step PreviousStep is null, and for a type never added GetStep returns
        /// null; both throw NullReferenceException.
        /// </summary>
        public void GoToPreviousStepOf(StepEnum currentStepType)
        {
            GoToStep(GetStep(currentStepType).PreviousStep.StepType);
        }

        /// <summary>
        /// For the last step NextStep is null, and for a type never added GetStep returns null;
        /// both throw NullReferenceException.
        /// </summary>
        public void GoToNextStepOf(StepEnum currentStepType)
        {
            GoToStep(GetStep(currentStepType).NextStep.StepType);
        }

        private Step GetStep(StepEnum stepType)
        {
            m_StepsDictionary.TryGetValue(stepType, out var step);
            return step;
        }

        private Step GetCurrentStep()
        {
            // SingleOrDefault throws InvalidOperationException if two steps are Visible; GoToStep
            // keeps at most one visible as long as nothing else writes the public Visibility
            // field.
            return (from s in m_StepsDictionary select s.Value).SingleOrDefault(s => s.Visibility == Visibility.Visible);
        }

        /// <summary>
        /// The target is shown before the current step is hidden, so no moment passes with every
        /// step collapsed. When the target already is the current step, it stays visible.
        /// </summary>
        private void GoToStep(StepEnum stepType)
        {
            var iCurrenet = GetCurrentStep();
            var iNext = GetStep(stepType);

            iNext.Visibility = Visibility.Visible;
            if (iCurrenet != null && iCurrenet != iNext)
            {
                iCurrenet.Visibility = Visibility.Collapsed;
            }

            // DeactivatedStep is null when no step was visible before, as on the first navigation;
            // when the target was already current, both values name the same step.
            StepChanged?.Invoke(this, new StepChangedEventArgs(iCurrenet?.StepType, iNext.StepType));
        }

        public enum StepEnum
        {
            ProductPicker,
            Eula,
            Options,
            RunningPrograms,
            Progress,
            Summary
        }

        /// <summary>
        /// Node of the chain; starts Collapsed, and in this code only AddStep sets its links.
        /// </summary>
        public class Step
        {
            public readonly StepEnum StepType;
            public Step NextStep;
            public Step PreviousStep;
            public Visibility Visibility;

            public Step(StepEnum stepType)
            {
                StepType = stepType;
                Visibility = Visibility.Collapsed;
            }
        }

        public class StepChangedEventArgs : EventArgs
        {
            public readonly StepEnum? DeactivatedStep;
            public readonly StepEnum ActivatedStep;

            public StepChangedEventArgs(StepEnum? deactivatedStep, StepEnum activatedStep)
            {
                DeactivatedStep = deactivatedStep;
                ActivatedStep = activatedStep;
            }
        }
    }
}
