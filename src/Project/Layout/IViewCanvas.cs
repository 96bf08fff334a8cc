/*
 * Contract for a scrollable drawing surface that exposes its layout and view control, raises
 * ViewChanged, and draws text, tooltips and pivot labels.
 */
using System;
using System.Drawing;
using EVRALIX;

namespace EVRALIX.Project.Layout
{
	public interface IViewCanvas
	{
        Point ScrollPosition { get; set; }

        Size ClientSize { get; }

        event EventHandler ViewChanged;

		void Refresh();

        void RefreshLayout();

        /// <summary>
        /// ViewLayout is get-only here, whereas IViewControl lets it be set.
        /// </summary>
        ViewLayout ViewLayout { get; }

        void ResetView();

        void DrawText(string ViewUID, string DocumentUID = "", int Phase = 0, int Step = 0, bool CenterOnView = false);

        void PaintTooltip(string text, string title, int x, int y, bool isTemp);

        void DrawPivotLabel(string text, string title, int x, int y, bool isTemp);

        IViewControl ViewControl { get; }
	}
}
