/*
 * Base for layouter features applied by visiting an IterativeLayouter. Visit first rejects the
 * feature if a stage of exactly the same runtime type is already in the layouter's Stages. It then
 * calls the OnLayout hook, which does nothing unless overridden.
 */
using Collections;

using System;

namespace GraphLayout {
	internal abstract class LayouterFeature : IVisitor {
		protected LayouterFeature() {
		}

		public virtual void Visit(IterativeLayouter layouter) {
			this.EnsureNotAdded(layouter);
			this.OnLayout(layouter);
		}

		protected virtual void OnLayout(IterativeLayouter layouter) {
		}

		protected virtual void EnsureNotAdded(IterativeLayouter layouter) {
			IObjectList stages = layouter.Stages;
			for ( int i = 0; i < stages.Count; i++ ) {
				IVisitor stage = (IVisitor)stages.GetElementAt(i);
				if ( stage.GetType() == GetType() ) {
					throw new InvalidOperationException("This feature has already been added: " + GetType().FullName);
				}
			}
		}

		/// <summary>
		/// Requires an exact runtime type match, so a subclass of the dependency does not satisfy
		/// it.
		/// </summary>
		protected virtual void EnsureDependencyAdded(IterativeLayouter layouter, Type dependency) {
			IObjectList stages = layouter.Stages;
			for ( int i = 0; i < stages.Count; i++ ) {
				IVisitor stage = (IVisitor)stages.GetElementAt(i);
				if ( stage.GetType() == dependency ) {
					return;
				}
			}
			throw new InvalidOperationException("The feature " + dependency.FullName + " must be added to the layouter before adding " + GetType().FullName);
		}
	}
}
