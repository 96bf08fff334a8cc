/*
 * Tree nodes for project items and projects, and a comparer that orders item nodes. An item node
 * copies its item's name and thumbnail into its own Text and Image, and refreshes them when the
 * item raises its name, thumbnail or display-mode events. Dispose removes those same handlers. A
 * project node works the other way round: editing the node's text writes the new name back to the
 * project.
 */
using EVRALIX.Controls;
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using EVRALIX.Draw;

namespace EVRALIX.Project
{
    partial class ProjectItemTreeNode : Node
    {
        public ProjectItemTreeNode(ProjectItem item)
        {
            Item = item;
            Text = item.Name;
            ToolTip = item.Description;
            // Called whenever the item name changes. Used to update the tree node name.
            if (Item != null)
            {
                // These three subscriptions must match the three removals in Dispose, or the
                // item's events keep holding the node.
                Item.ItemNameChanged += Item_NameChanged;
                Item.ThumbnailChanged += Item_ThumbnailImageChanged;
                Item.DisplayThumbnailModeChanged += Item_ThumbnailImageChanged;
                SetNodeImage();
            }
            // These are set to -1 after SetNodeImage has run, whichever branch it took.
            ImageIndex = -1;
            ExpandedImageIndex = -1;
        }

        /// <summary>
        /// Dispose everything
        /// </summary>
        protected override void Dispose(bool Disposing)
        {
            // Handlers are detached only on an explicit dispose and only when an item is set.
            if (Disposing && Item != null)
            {
                Item.ItemNameChanged -= Item_NameChanged;
                Item.ThumbnailChanged -= Item_ThumbnailImageChanged;
                Item.DisplayThumbnailModeChanged -= Item_ThumbnailImageChanged;
            }

            base.Dispose(Disposing);
        }

        public ProjectItem Item { get; private set; }

        /// <summary>
        /// Called whenever the item name changes. Used to update the tree node name.
        /// </summary>
        public void UpdateText() => Item_NameChanged(this, EventArgs.Empty);

        private void Item_NameChanged(object sender, EventArgs e)
        {
            Text = Item.Name;
        }

        /// <summary>
        /// Sets the image for this node 
        /// </summary>
        private void SetNodeImage()
        {
            // With thumbnails off, the else branch clears the image. With them on, the node ends
            // with the loaded thumbnail or the default resource.
            if (Item.DisplayThumbnail)
            {
                string path = Item.ThumbnailImage;
                Image mpImage = null;

                // If the thumbnail path does not exist as given, try it relative to the item
                if (!File.Exists(path))
                    if (File.Exists(Item.ResolveRelativePath(path)))
                        path = Item.ResolveRelativePath(path);

                // Load the thumbnail
                mpImage = null;
                if (File.Exists(path))
                {
                    // Files ending in .png or .jpg, in any letter case, go through
                    // Images.LoadFile. Any other extension goes through Thumbnail.Image.
                    if (path.EndsWith(".png", StringComparison.InvariantCultureIgnoreCase) || path.EndsWith(".jpg", StringComparison.InvariantCultureIgnoreCase))
                        mpImage = Images.LoadFile(path);
                    else
                        mpImage = Thumbnail.Image(path);
                    // Make sure the image is fit inside the thumbnail size
                    if (mpImage.Width > thumbSize.Width || mpImage.Height > thumbSize.Height)
                    {
                        // Scale the image to the thumbnail size
                        Bitmap bmp = new Bitmap(thumbSize.Width, thumbSize.Height);
                        // The image is stretched to exactly thumbSize, so its aspect ratio is not
                        // kept. If thumbSize were 32x32, a 64x16 image would become 32x32.
                        using (Graphics gra = Graphics.FromImage(bmp))
                            gra.DrawImage(mpImage, 0, 0, thumbSize.Width, thumbSize.Height);
                        // The source image is disposed only after it has been drawn into the
                        // bitmap, and the bitmap then replaces it.
                        Images.Dispose(mpImage);
                        mpImage = bmp;
                    }
                }

                this.Image = mpImage;
                if (this.Image == null)
                    this.Image = Properties.Resources.ProjectItem;
                // Row heights are reset because the new image may be a different size from the old
                // one.
                if (View != null)
                    Views.ResetItemHeights(View);
            }
            else
            {
                this.Image = null;
                ImageIndex = -1;
                ExpandedImageIndex = -1;
            }
        }

        private void Item_ThumbnailImageChanged(object sender, EventArgs e)
        {
            SetNodeImage();
        }

    }

    class ProjectTreeNode : Node
    {
        public enum ProjectNodeKind
        {
            Standard = 0,
            Workbench = 1
        }

        public ProjectTreeNode(DiagnosticProject project, ProjectNodeKind iconType)
        {
            Project = project;
            Text = project.Name;
            ToolTip = project.Filename;
            ImageIndex = -1;
            ExpandedImageIndex = -1;
            // Renaming the node in the tree renames the project through this handler.
            TextChanged += ProjectTreeNode_TextChanged;

            // Any kind other than Workbench, Standard included, gets the RunAuth icon.
            if (iconType != ProjectNodeKind.Workbench)
            {
                Image = Properties.Resources.RunAuth16;
            }
            else
            {
                Image = Properties.Resources.WorkBench16;
            }

        }

        private void ProjectTreeNode_TextChanged(object sender, EventArgs e)
        {
            Project.Name = this.Text;
        }

        public DiagnosticProject Project { get; private set; }

    }

    /// <summary>
    /// Sorts the Project Tree Node Item by their SortPosition property
    /// </summary>
    class ProjectTreeNodeSorter : IComparer
    {
        public int Compare(object x, object y)
        {
            // Both arguments are cast to ProjectItemTreeNode, so the sort gives ascending
            // SortPosition order, and any other node type makes the cast throw.
            int position = ((ProjectItemTreeNode)x).Item.SortPosition;
            return position.CompareTo(((ProjectItemTreeNode)y).Item.SortPosition);
        }
    }

}
