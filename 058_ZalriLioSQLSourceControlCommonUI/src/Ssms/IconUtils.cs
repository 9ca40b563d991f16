/*
 * Builds icons with a difference marker painted over them and caches the results in two memoizers,
 * one keyed by icon and difference state and one by icon and marker image. The state path picks a
 * marker with GetBlob and returns the icon itself when no marker applies. Otherwise it paints the
 * marker over a bitmap copy of the icon.
 */
using System.Collections.Generic;
using System.Drawing;
using ZalriLio.SharedSSMS.Util;
using ZalriLio.SQLSourceControl.Engine.Model.Ssms.ObjectExplorer;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiArtwork;

namespace ZalriLio.SQLSourceControl.CommonUI.Ssms
{
	internal static class IconUtils
	{
		private static readonly Memoizer<Pair<Icon, DifferenceState>, Icon> s_CompositeIconsByState = new Memoizer<Pair<Icon, DifferenceState>, Icon>(GetCompositeInternal); 
		private static readonly Memoizer<Pair<Icon, Image>, Icon> s_CompositeIcons = new Memoizer<Pair<Icon, Image>, Icon>(GetCompositeInternal);

		/// <summary>
		/// Key type for both memoizers; its value equality and hashing let two separately built
		/// pairs with equal parts compare equal.
		/// </summary>
		private class Pair<TLeft, TRight>
		{
			private readonly TLeft m_Left;
			private readonly TRight m_Right;

			public TLeft Left { get { return m_Left; } }
			public TRight Right { get { return m_Right; } }

			public Pair(TLeft left, TRight right)
			{
				m_Left = left;
				m_Right = right;
			}

			private bool Equals(Pair<TLeft, TRight> other)
			{
				return EqualityComparer<TLeft>.Default.Equals(Left, other.Left)
					&& EqualityComparer<TRight>.Default.Equals(Right, other.Right);
			}

			public override bool Equals(object obj)
			{
				if (obj is Pair<TLeft, TRight>)
					return Equals((Pair<TLeft, TRight>)obj);
				return false;
			}

			public override int GetHashCode()
			{
				// A null reference-type part hashes to 0; for a value type the null check is
				// skipped.
				var hashLeft = !typeof (TLeft).IsValueType && Left == null ? 0 : Left.GetHashCode();
				var hashRight = !typeof (TRight).IsValueType && Right == null ? 0 : Right.GetHashCode();
				return (-7 * hashLeft) ^ (37 * hashRight);
			}

			public override string ToString()
			{
				return string.Format("({0},{1})", Left, Right);
			}
		}

		private static Bitmap GetBlob(DifferenceState state)
		{
			// An unknown state outranks drop, new and edit and gets no marker, as does a state
			// with none of them set; drop gets the deleted marker, while new and edit share one
			// marker.
			if (state.HasUnknown) return null;

			if (state.HasDrop) return UiArtwork.BlueBlobDeleted16x16;
			if (state.HasNew) return UiArtwork.BlueBlob16x16;
			if (state.HasEdit) return UiArtwork.BlueBlob16x16;

			return null;
		}

		public static Icon GetComposite(this Icon icon, DifferenceState differenceState)
		{
			return s_CompositeIconsByState.Get(new Pair<Icon, DifferenceState>(icon, differenceState));
		}

		public static Icon GetComposite(this Icon icon, Image blob)
		{
			return s_CompositeIcons.Get(new Pair<Icon, Image>(icon, blob));
		}

		private static Icon GetCompositeInternal(Pair<Icon, DifferenceState> pair)
		{
			var blob = GetBlob(pair.Right);
			// This calls the image overload directly, not through s_CompositeIcons.
			return blob == null ? pair.Left : GetCompositeInternal(new Pair<Icon, Image>(pair.Left, blob));
		}

		private static Icon GetCompositeInternal(Pair<Icon, Image> pair)
		{
			// The work is done on a new bitmap of the icon, and the marker is stretched to the
			// bitmap's full width and height, so a 16x16 marker scales to any icon size.
			var bitmap = new Bitmap(pair.Left.ToBitmap());
			using (var g = Graphics.FromImage(bitmap))
			{
				// Draw the blob into the bitmap (stretched as necessary)
				g.DrawImage(pair.Right, 0, 0, bitmap.Width, bitmap.Height);
			}

			return Icon.FromHandle(bitmap.GetHicon());
		}
	}
}
