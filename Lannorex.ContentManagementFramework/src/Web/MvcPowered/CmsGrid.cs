using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web.Mvc;
using Lannorex.DomainFramework.Common;

namespace Lannorex.ContentManagementFramework.Web.MvcPowered
{
    /// <summary>
    /// Grid component
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class CmsGrid<T> : CmsMvcBaseComponent<CmsGrid<T>, IEnumerable<T>>
    {
        /// <summary>
        /// Not items template
        /// </summary>
        private Func<object> _noItemsTemplate;
        /// <summary>
        /// Conditional CSS class for row
        /// </summary>
        private Func<T, string> _rowCssSelector;
        /// <summary>
        /// Alternative row template
        /// </summary>
        private Func<T, object> _alternativeRowTemplate;
        /// <summary>
        /// Grid columns
        /// </summary>
        private IList<CmsGridColumn> _gridColumns;
        /// <summary>
        /// Grid rows
        /// </summary>
        private IList<CmsGridRow<T>> _gridRows;
        private string _headerCssClass;

        /// <summary>
        /// Grid columns
        /// </summary>
        public IList<CmsGridColumn> GridColumns
        {
            get { return _gridColumns; }
            internal set { _gridColumns = value; }
        }

        /// <summary>
        /// Grid rows
        /// </summary>
        public IList<CmsGridRow<T>> GridRows
        {
            get { return _gridRows; }
            internal set { _gridRows = value; }
        }

        /// <summary>
        /// CSS Class of header 
        /// </summary>
        public string HeaderClass
        {
            get { return _headerCssClass; }
            internal set { _headerCssClass = value; }
        }

        /// <summary>
        /// Grid component
        /// </summary>
        /// <param name="htmlHelper">Html helper to set the context</param>
        /// <param name="model">Model</param>
        public CmsGrid(HtmlHelper htmlHelper,IEnumerable<T> model)
            : base(htmlHelper)
        {
            // The grid starts with both header and footer on; RenderHeader(false) later switches
            // RenderComponent to bare body rows.
            _renderHeader = true;
            _renderFooter = true;
            Value = model;
            GridColumns = new List<CmsGridColumn>();
            GridRows = new List<CmsGridRow<T>>();
            // Identity inline template: the base component receives the grid itself rather than a
            // wrapped value.
            InlineTemplate = p => p;
            Component = this;
        }

        private bool _renderHeader = true;
        private bool _renderFooter = true;

        /// <summary>
        /// Sets the grid columns configurator
        /// </summary>
        /// <param name="configurator">Configurator</param>
        /// <returns>Grid instance</returns>
        public CmsGrid<T> Columns(Action<CmsGridColumnBuilder<T>> configurator)
        {
            // Each Columns call appends to GridColumns, so calling it twice adds the columns
            // twice.
            Guard.ArgumentNotNull(configurator, "configurator");
            var builder = new CmsGridColumnBuilder<T>{Container = this};
            configurator(builder);
            return this;
        }

        /// <summary>
        /// Sets the grid rows configurator
        /// </summary>
        /// <param name="configurator">Configurator</param>
        /// <returns>Grid instance</returns>
        public CmsGrid<T> Rows(Action<CmsGridRowBuilder<T>> configurator)
        {
            Guard.ArgumentNotNull(configurator, "configurator");
            // Each Bound call in the row builder adds one body cell per item, in the order the
            // calls are made.
            var builder = new CmsGridRowBuilder<T>{Container=this};
            configurator(builder);
            return this;
        }

        /// <summary>
        /// Sets the alternative row template
        /// </summary>
        /// <param name="template">Template</param>
        /// <returns>Grid instance</returns>
        public CmsGrid<T> AlternativeRow(Func<T,object> template)
        {
            // A null template is accepted and simply turns the alternative row off again.
            _alternativeRowTemplate = template;
            return this;
        }

        /// <summary>
        /// Sets the switcher to render grid header
        /// </summary>
        /// <param name="needRender">Need to render</param>
        /// <returns>Grid</returns>
        public CmsGrid<T> RenderHeader(bool needRender)
        {
            _renderHeader = needRender;
            return this;
        }

        /// <summary>
        /// Sets the switcher to render grid footer
        /// </summary>
        /// <param name="needRender">Need to render</param>
        /// <returns>Grid</returns>
        public CmsGrid<T> RenderFooter(bool needRender)
        {
            _renderFooter = needRender;
            return this;
        }

        /// <summary>
        /// Sets the no items template
        /// </summary>
        /// <param name="template">Template</param>
        /// <returns>Grid</returns>
        public CmsGrid<T> NoItemsTemplate(Func<object> template)
        {
            Guard.ArgumentNotNull(template, "template");
            _noItemsTemplate = template;
            return this;
        }

        /// <summary>
        /// Sets the row CSS class selection condition
        /// </summary>
        /// <param name="condition">Condition</param>
        /// <returns>Grid</returns>
        public CmsGrid<T> RowCssCondition(Func<T,string> condition)
        {
            Guard.ArgumentNotNull(condition, "condition");
            _rowCssSelector = condition;
            return this;
        }

        /// <summary>
        /// Render the component
        /// </summary>
        /// <returns>Html string</returns>
        protected override string RenderComponent()
        {
            string returnValue = String.Empty;
            if (_renderHeader)
            {
                // With the header on, output goes through the base component, which in turn calls
                // RenderTemplate for the table.
                returnValue = base.RenderComponent();
            }
            else
            {
                // With the header off, only the tr rows are emitted, with no table, tbody or
                // no-items template, so the caller must supply the surrounding table.
                var sb = new StringBuilder();
                RenderBodyTemplate(sb);
                returnValue=sb.ToString();
            }
            return returnValue;
        }

        /// <summary>
        /// Render the component HTML
        /// </summary>
        /// <returns>Html</returns>
        protected override string RenderTemplate()
        {
            string returnValue = String.Empty;
            // A null or empty Value falls through to the no-items template; with no template set
            // the result is an empty string.
            if (Value != null && Value.Any())
            {
                var table = new TagBuilder("table");
                var sb = new StringBuilder();
                // Header markup needs at least one column; with none, the table has only a tbody.
                if (GridColumns.Any())
                {
                    if (_renderHeader)
                        RenderHeaderTemplate(sb);
                }
                // The tbody is written around the rows here rather than in RenderBodyTemplate, so
                // the header-off path can reuse the body without it.
                sb.AppendLine(new TagBuilder("tbody").ToString(TagRenderMode.StartTag));
                RenderBodyTemplate(sb);
                sb.AppendLine(new TagBuilder("tbody").ToString(TagRenderMode.EndTag));
                table.InnerHtml = sb.ToString();
                returnValue = table.ToString(TagRenderMode.Normal);
            }
            else if(_noItemsTemplate!=null)
            {
                // The template's result is inserted as text from ToString, so it must already be
                // HTML.
                returnValue = _noItemsTemplate().ToString();
            }
            return returnValue;
        }

        /// <summary>
        /// Builds the header portion via StringBuilder
        /// </summary>
        /// <param name="sb">StringBuilder</param>
        protected virtual void RenderHeaderTemplate(StringBuilder sb)
        {
            // Col elements and th cells are built in one pass: cols go straight into sb inside the
            // colgroup, ths collect in sb2 until the thead opens.
            sb.AppendLine(new TagBuilder("colgroup").ToString(TagRenderMode.StartTag));
            var sb2 = new StringBuilder();
            foreach (var c in GridColumns)
            {
                var col = new TagBuilder("col");
                // Zero or a negative width leaves the col without a style, so the browser sizes
                // that column.
                if (c.PixelWidth > 0)
                {
                    col.MergeAttribute("style", String.Format("width:{0}px", c.PixelWidth));
                }
                var th = new TagBuilder("th");
                th.MergeAttribute("scope", "col");
                if (c.HtmlAttributes != null)
                {
                    // The replace flag lets the column's own attributes override the scope set
                    // just above.
                    th.MergeAttributes(HtmlHelper.AnonymousObjectToHtmlAttributes(c.HtmlAttributes), true);
                }
                // Title is inserted without HTML encoding, so markup in a title is rendered as
                // markup.
                th.InnerHtml = String.Format("<span>{0}</span>", c.Title);
                sb2.AppendLine(th.ToString(TagRenderMode.Normal));
                sb.AppendLine(col.ToString(TagRenderMode.Normal));
            }
            sb.AppendLine(new TagBuilder("colgroup").ToString(TagRenderMode.EndTag));
            var thead = new TagBuilder("thead");
            // A blank header class adds no class attribute at all.
            if (!String.IsNullOrWhiteSpace(HeaderClass))
            {
                thead.AddCssClass(HeaderClass);
            }
            sb.AppendLine(thead.ToString(TagRenderMode.StartTag));
            sb.AppendLine(new TagBuilder("tr").ToString(TagRenderMode.StartTag));
            sb.AppendLine(sb2.ToString());
            sb.AppendLine(new TagBuilder("tr").ToString(TagRenderMode.EndTag));
            sb.AppendLine(new TagBuilder("thead").ToString(TagRenderMode.EndTag));
        }
       
        /// <summary>
        /// Builds the main body template portion via StringBuilder
        /// </summary>
        /// <param name="sb">StringBuilder</param>
        protected virtual void RenderBodyTemplate(StringBuilder sb)
        {
            // Value is enumerated once per render here; Any in RenderTemplate has already
            // enumerated it once before.
            foreach (var m in Value)
            {
                var tr = new TagBuilder("tr");
                if (_rowCssSelector != null)
                {
                    // The selector runs per item; its result is added as a CSS class on that row's
                    // tr.
                    tr.AddCssClass(_rowCssSelector(m));
                }
                sb.AppendLine(tr.ToString(TagRenderMode.StartTag));
                foreach (var row in GridRows)
                {
                    var td = new TagBuilder("td");
                    // HtmlAttributes is converted even when null, so every body cell passes
                    // through this merge.
                    td.MergeAttributes(HtmlHelper.AnonymousObjectToHtmlAttributes(row.HtmlAttributes), true);
                    // A row with no RowItemTemplate set has a null delegate here, and its result
                    // goes in as HTML through ToString.
                    td.InnerHtml = row.RowItemTemplate(m).ToString();
                    sb.AppendLine(td.ToString(TagRenderMode.Normal));
                }
                sb.AppendLine(new TagBuilder("tr").ToString(TagRenderMode.EndTag));
                if (_alternativeRowTemplate != null)
                {
                    // The alternative template's output follows the item's closing tr, so it must
                    // be complete row markup of its own.
                    sb.AppendLine(_alternativeRowTemplate(m).ToString());
                }
            }
        }
    }

    /// <summary>
    /// Grid column configurator
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class CmsGridColumnBuilder<T>
    {
        private CmsGrid<T> _container;

        /// <summary>
        /// Grid component container
        /// </summary>
        public CmsGrid<T> Container
        {
            get { return _container; }
            internal set { _container = value; }
        }

        /// <summary>
        /// Sets the bound configurator
        /// </summary>
        /// <returns>Column configurator</returns>
        public CmsGridColumnItemBuilder Bound()
        {
            var column = new CmsGridColumn();
            // The column is added to the grid before it is configured; the returned builder
            // changes that same instance.
            Container.GridColumns.Add(column);
            return new CmsGridColumnItemBuilder(column);
        }

        /// <summary>
        /// Sets the header cell CSS class
        /// </summary>
        /// <param name="cssClass">CSS class</param>
        /// <returns>Grid Column configurator</returns>
        public CmsGridColumnBuilder<T> HeaderCssClass(string cssClass)
        {
            // Header class belongs to the whole grid, so the last call wins.
            Guard.ArgumentNotEmpty(cssClass, "cssClass");
            Container.HeaderClass = cssClass;
            return this;
        }
    }

    /// <summary>
    /// Grid column configurator
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class CmsGridColumnItemBuilder
    {
        private CmsGridColumn _column;

        /// <summary>
        /// Column configurator
        /// </summary>
        /// <param name="column">Column</param>
        public CmsGridColumnItemBuilder(CmsGridColumn column)
        {
            Guard.ArgumentNotNull(column, "column");
            _column = column;
        }

        /// <summary>
        /// Sets the column title
        /// </summary>
        /// <param name="title">Title</param>
        /// <returns>Column configurator</returns>
        public CmsGridColumnItemBuilder Title(string title)
        {
            _column.Title = title;
            return this;
        }

        /// <summary>
        /// Sets the column width
        /// </summary>
        /// <param name="pixelWidth">Pixel width</param>
        /// <returns>Column configurator</returns>
        public CmsGridColumnItemBuilder Width(int pixelWidth)
        {
            // Only positive values produce a width style when rendered.
            _column.PixelWidth = pixelWidth;
            return this;
        }

        /// <summary>
        /// Sets the column header attributes
        /// </summary>
        /// <param name="htmlAttributes">Attributes</param>
        /// <returns>Column configurator</returns>
        public CmsGridColumnItemBuilder HtmlAttributes(object htmlAttributes)
        {
            _column.HtmlAttributes = htmlAttributes;
            return this;
        }
    }

    /// <summary>
    /// Grid row element
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class CmsGridRow<T>
    {
        /// <summary>
        /// Row inline template
        /// </summary>
        private Func<T,object> _rowItemTemplate = null;
        /// <summary>
        /// Cell with in pixels
        /// </summary>
        private int _width = 0;
        /// <summary>
        /// Cell attributes
        /// </summary>
        private object _htmlAttributes = null;

        /// <summary>
        /// Row inline template
        /// </summary>
        public Func<T,object> RowItemTemplate
        {
            get { return _rowItemTemplate; }
            set { _rowItemTemplate = value; }
        }

        /// <summary>
        /// Cell with in pixels
        /// </summary>
        public int Width
        {
            get { return _width; }
            // Width is stored but not read by the grid renderer; cell sizing comes from the column
            // widths.
            set { _width = value; }
        }

        /// <summary>
        /// Cell attributes
        /// </summary>
        public object HtmlAttributes
        {
            get { return _htmlAttributes; }
            set { _htmlAttributes = value; }
        }
    }

    /// <summary>
    /// Grid row configurator
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class CmsGridRowBuilder<T>
    {
        private CmsGrid<T> _container;

        /// <summary>
        /// Grid container
        /// </summary>
        public CmsGrid<T> Container
        {
            get { return _container; }
            internal set { _container = value; }
        }

        /// <summary>
        /// Sets the bound configurator
        /// </summary>
        /// <returns>Row configurator</returns>
        public CmsGridRowItemBuilder<T> Bound()
        {
            var row = new CmsGridRow<T>();
            // Rows are kept in call order, and that order is the order of td cells in every body
            // row.
            Container.GridRows.Add(row);
            return new CmsGridRowItemBuilder<T>(row);
        }
    }

    /// <summary>
    /// Grid row configurator
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class CmsGridRowItemBuilder<T>
    {
        private CmsGridRow<T> _row;

        /// <summary>
        /// Grid row configurator
        /// </summary>
        /// <param name="row">Row</param>
        public CmsGridRowItemBuilder(CmsGridRow<T> row)
        {
            Guard.ArgumentNotNull(row,"row");
            _row = row;
        }

        /// <summary>
        /// Sets the row item template
        /// </summary>
        /// <param name="inlineTemplate">Template</param>
        /// <returns>Row configurator</returns>
        public CmsGridRowItemBuilder<T> RowItemTemplate(Func<T,object> inlineTemplate)
        {
            _row.RowItemTemplate = inlineTemplate;
            return this;
        }

        /// <summary>
        /// Sets the row cell width
        /// </summary>
        /// <param name="width">Width</param>
        /// <returns>Row configurator</returns>
        public CmsGridRowItemBuilder<T> Width(int width)
        {
            _row.Width = width;
            return this;
        }

        /// <summary>
        /// Sets the row attributes
        /// </summary>
        /// <param name="htmlAttributes">Attributes</param>
        /// <returns>Row configurator</returns>
        public CmsGridRowItemBuilder<T> HtmlAttributes(object htmlAttributes)
        {
            _row.HtmlAttributes = htmlAttributes;
            return this;
        }
    }
}
