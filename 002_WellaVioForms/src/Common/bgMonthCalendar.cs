/*
 * Draws a fixed 192×175 month calendar in OnPaint and lets the user pick one day or a range of
 * days. The month on screen is held in dt, and the arrow buttons move it by one month. Every paint
 * rebuilds a 7×6 grid of days that starts on a Monday. Mouse clicks map pixel positions back to
 * that grid with the same cell arithmetic the painter uses. The selection is the inclusive range
 * dateStart..dateEnd; a plain click selects one day, a click while the control saw Shift held
 * widens the range, and both paths, like SetDate, raise DateChanged. Every date ordering test goes
 * through DateComp, which compares only year, month and day and returns a sign reversed from
 * CompareTo.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WellaVio.Forms.Common
{
  public  class bgMonthCalendar : UserControl
  {
    public bgMonthCalendar()
    {
      BackColor = Color.White;
      InitializeComponent();

      // Minimum and maximum are pinned to the same size so the control cannot be resized; every
      // drawing and hit-test coordinate below assumes this 192×175 surface.
      Size = new Size(192, 175);
      MaximumSize = Size;
      MinimumSize = Size;
      // Both ends start at today, so the selection begins as a single day and the rule that start
      // is not after end holds from construction.
      dateStart = Today;
      dateEnd = Today;
      // The header labels must be filled before the first paint, which reads them by column index,
      // Monday first.
      DiaDaSemanaInit();
    }
    private DateTime dateStart;
    public DateTime DateStart
    {
      get { return dateStart; }
      set
      {
        // DateComp returns 0 or less when dateEnd is on or after value, so a start later than the
        // current end is silently ignored, though the repaint still happens. To move a single-day
        // range forward, set DateEnd before DateStart. Neither setter raises DateChanged.
        if (DateComp(dateEnd, value) <= 0)
          dateStart = value;
        this.Invalidate();
      }
    }

    private DateTime dateEnd;
    public DateTime DateEnd
    {
      get { return dateEnd; }
      set
      {
        // Accepted only when value is on or after dateStart, mirroring the DateStart setter.
        if (DateComp(dateStart, value) >= 0)
          dateEnd = value;
        this.Invalidate();
      }
    }

    /// <summary>
    /// Holds the Shift state from the last key event this control received, so it tracks Shift only
    /// while the control has focus; DaySelect reads it to choose between single and range
    /// selection.
    /// </summary>
    private bool KeyShift = false;

    protected override void OnKeyDown(KeyEventArgs e)
    {
      base.OnKeyDown(e);
      KeyShift = e.Shift;
    }
    protected override void OnKeyUp(KeyEventArgs e)
    {
      base.OnKeyUp(e);
      KeyShift = e.Shift;
    }

    protected override void OnMouseClick(MouseEventArgs e)
    {
      base.OnMouseClick(e);
      if (e.Button == MouseButtons.Left)
      {
        // These rectangles match the arrow buttons drawn in Paint, so the two sets of coordinates
        // must be changed together.
        if (MouseIn(6, 9, 22, 17, e))
          MesPrev();
        else if (MouseIn(164, 9, 22, 17, e))
        {
          MesNext();
        }
        else
        {
          // Cells are 27×17 pixels starting at (2,53). For example, a click at (60,80) lies in
          // column 2 (x 56..82) and row 1 (y 70..86), so days[2,1] is chosen. The break leaves
          // only the inner loop, but cells do not overlap, so no second cell can match.
          for (int j = 0; j < 7; j++)
            for (int i = 0; i < 6; i++)
              if (MouseIn(27 * j + 2, 17 * i + 53, 27, 17, e))
              {
                // days holds whatever the last Paint built through InitDays, so hit-testing relies
                // on the grid of the month most recently drawn.
                DaySelect(days[j, i].dt);
                break;
              }
        }
      }
    }

    protected override void OnMouseDoubleClick(MouseEventArgs e)
    {
      base.OnMouseDoubleClick(e);
      if (e.Button == MouseButtons.Left)
      {
        // This is the footer strip holding the Today text, below the grid, which ends at y 154, so
        // a single click there selects nothing; a double click resets both the view and the
        // selection to today.
        if (MouseIn(1, 155, 190, 17, e))
        {
          dateStart = Today;
          dateEnd = Today;
          dt = Today;
          this.Invalidate();
        }
      }
    }

    private bool MouseIn(int x0, int y0, int width, int heigth, MouseEventArgs e)
    {
      // Bounds are inclusive and end at x0+width-1, so neighbouring cells that share an edge never
      // both match.
      return (e.X >= x0 && e.X <= x0 + width - 1 && e.Y >= y0 && e.Y <= y0 + heigth - 1);
    }

    private void DaySelect(DateTime d)
    {
      // With Shift held, the range only grows: DateComp > 0 means d is earlier than dateStart and
      // becomes the new start, a day later than dateEnd becomes the new end, and a day inside the
      // range changes nothing.
      if (KeyShift)
      {
        if (DateComp(d, dateStart) > 0)
          dateStart = d;
        if (DateComp(d, dateEnd) < 0)
          dateEnd = d;
      }
      else
      {
        dateStart = d;
        dateEnd = d;
      }
      this.Invalidate();
      if (onDateChanged != null)
        onDateChanged(this, new System.EventArgs());
    }

    /// <summary>
    /// Backing delegate for DateChanged, raised only from DaySelect and SetDate; the property
    /// setters and the footer double click do not raise it.
    /// </summary>
    private EventHandler onDateChanged = null;
    public event EventHandler DateChanged
    {
      add { onDateChanged += value; }
      remove { onDateChanged -= value; }
    }

    /// <summary>
    /// The month currently displayed; only its year and month matter, because InitDays rewinds to
    /// the first of the month.
    /// </summary>
    private DateTime dt = DateTime.Now;
    /// <summary>
    /// Indexed [column, row], where column 0 is Monday and row 0 is the first week line.
    /// </summary>
    CalendarDay[,] days = new CalendarDay[7, 6];
    string[] DiaDaSemana = new string[7];

    private void MesPrev()
    {
      // AddMonths clamps the day to the target month's length, so the 31st becomes the 28th or
      // 29th in February; only the month is used afterwards.
      dt = dt.AddMonths(-1);
      this.Invalidate();
    }

    private void MesNext()
    {
      dt = dt.AddMonths(1);
      this.Invalidate();
    }
    #region Paint
    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      Paint(e.Graphics);
    }

    private Color titleBackColor = Color.FromKnownColor(KnownColor.ActiveCaption);
    private Color titleForeColor = Color.FromKnownColor(KnownColor.ActiveCaptionText);
    private Color textColor = Color.FromKnownColor(KnownColor.WindowText);
    private Color textInactiveColor = Color.FromKnownColor(KnownColor.GrayText);
    private Color selectColor = Color.Blue;
    private Color selectTextColor = Color.White;

    private void Paint(Graphics Canvas)
    {
      Brush titleBkBru = new SolidBrush(titleBackColor);
      Canvas.FillRectangle(titleBkBru, 1, 1, 190, 34);
      titleBkBru.Dispose();
      Font fontBold = new Font(Font, FontStyle.Bold);
      Brush titleFgBru = new SolidBrush(titleForeColor);
      // The title text, month name and year, is centred within the 190×34 title band using its
      // measured size.
      string Texto = MesExt;
      SizeF tamtexto = Canvas.MeasureString(Texto, fontBold);
      float x = (float)((190.0 - tamtexto.Width) / 2);
      float y = (float)((34.0 - tamtexto.Height) / 2);
      Canvas.DrawString(Texto, fontBold, titleFgBru, x, y);
      fontBold.Dispose();
      titleFgBru.Dispose();
      Brush bru = new SolidBrush(Color.LightSteelBlue);
      Pen canetaBr = new Pen(Color.White);

      Rectangle r = new Rectangle(6, 9, 22, 17);
      Canvas.FillRectangle(bru, r); Canvas.DrawRectangle(canetaBr, r);
      r = new Rectangle(164, 9, 22, 17);
      Canvas.FillRectangle(bru, r); Canvas.DrawRectangle(canetaBr, r);
      canetaBr.Dispose();

      Pen canetaMenor = new Pen(Color.White);
      // Each arrow is two 3-pixel strokes meeting at a point near the middle of its button,
      // pointing left for previous and right for next.
      float ax = 15f, ay = 18f;
      Canvas.DrawLine(canetaMenor, ax, ay, ax + 3, ay - 3);
      Canvas.DrawLine(canetaMenor, ax, ay, ax + 3, ay + 3);
      ax = 176f; ay = 18f;
      Canvas.DrawLine(canetaMenor, ax, ay, ax - 3, ay - 3);
      Canvas.DrawLine(canetaMenor, ax, ay, ax - 3, ay + 3);
      canetaMenor.Dispose();

      // Shades the Saturday and Sunday columns (5 and 6); starting at i = -1 puts the first band
      // at y 36, so the weekday header cells are shaded too.
      for (int j = 5; j < 7; j++)
        for (int i = -1; i < 6; i++)
        {
          r = new Rectangle(27 * j + 2, 17 * i + 53, 27, 17);
          Pen cor = new Pen(Color.Gray);
          Brush bguni = new SolidBrush(Color.FromArgb(50, textInactiveColor));
          Canvas.FillRectangle(bguni, r);
          cor.Dispose();
          bguni.Dispose();
        }
      // The grid is rebuilt from dt on every paint, which keeps it in step after MesPrev, MesNext
      // or SetDate.
      InitDays();
      Font fontRegular = new Font(Font, FontStyle.Regular);
      Brush txtF = new SolidBrush(titleBackColor);

      for (int j = 0; j < 7; j++)
      {
        string e = DiaDaSemana[j];
        SizeF tam = Canvas.MeasureString(e, fontRegular);
        // Centres each label horizontally in its 27-pixel column.
        float x_ = (27 - tam.Width) / 2 + 27 * j + 2;
        float y_ = 36f;
        Canvas.DrawString(e, fontRegular, txtF, x_, y_);
      }
      for (int j = 0; j < 7; j++)
        for (int i = 0; i < 6; i++)
        {
          // A day is selected when DateComp is <= 0 against the start and >= 0 against the end,
          // which places it within the inclusive range; days outside dt's month can be highlighted
          // too.
          bool isSelected = DateComp(days[j, i].dt, dateStart) <= 0 && DateComp(days[j, i].dt, dateEnd) >= 0;
          if (isSelected)
          {
            r = new Rectangle(27 * j + 2, 17 * i + 53, 27, 17);
            SolidBrush seleColor = new SolidBrush(selectColor);
            Canvas.FillRectangle(seleColor, r);
          }

          string e = days[j, i].day;
          SizeF tam = Canvas.MeasureString(e, fontRegular);
          float y_ = 17 * i + 53;
          float x_ = (27 - tam.Width) / 2 + 27 * j + 2;
          SolidBrush txtc = !isSelected ? new SolidBrush(days[j, i].cor) : new SolidBrush(selectTextColor);
          Canvas.DrawString(e, fontRegular, txtc, x_, y_);
          // Today gets a red outline; DrawRectangle covers width+1 by height+1 pixels, so 25×15
          // fits inside the 27×17 cell.
          if (DateComp(days[j, i].dt, Today) == 0)
          {
            r = new Rectangle(27 * j + 2, 17 * i + 53, 25, 15);
            Pen caneta = new Pen(Color.Red);
            Canvas.DrawRectangle(caneta, r);
          }
        }
      Pen canetaL = new Pen(textColor);
      // Separator between the weekday header and the grid, drawn after the cells.
      Canvas.DrawLine(canetaL, 1, 51, 190, 51);

      string txt = TodayTxt;
      Font fonteFooter = new Font(Font, FontStyle.Bold);
      tamtexto = Canvas.MeasureString(txt, fonteFooter);
      // Centred on the control's full Width, whereas the title is centred within 190.
      float xf = (Width - tamtexto.Width) / 2f;
      float yf = 155f;
      SolidBrush txtf = new SolidBrush(textColor);
      Canvas.DrawString(txt, fonteFooter, txtf, xf, yf);
    }

    #endregion

    private string MesExt
    {
      get
      {
        return Mes + " of " + dt.Year.ToString();
      }
    }

    /// <summary>
    /// Compares calendar days only and ignores time, with the sign reversed from
    /// DateTime.CompareTo: it returns -1 when d1 is later, 1 when d1 is earlier and 0 for the same
    /// day. For example, d1 on the 10th and d2 on the 5th of the same month gives -1.
    /// </summary>
    private int DateComp(DateTime d1, DateTime d2)
    {
      if (d1.Year > d2.Year)
        return -1;
      else if (d1.Year < d2.Year)
        return 1;
      else if (d1.Month > d2.Month)
        return -1;
      else if (d1.Month < d2.Month)
        return 1;
      else if (d1.Day > d2.Day)
        return -1;
      else if (d1.Day < d2.Day)
        return 1;
      else
        return 0;
    }

    private DateTime Today { get { return DateTime.Today; } }
    private string TodayTxt
    {
      get
      {
        return "Today: " + Today.ToShortDateString();
      }
    }
    private string Mes
    {
      get
      {
        // Month 12 falls to default, so every month value maps to an English name.
        switch (dt.Month)
        {
          case 1: return "January";
          case 2:
            return "February";
          case 3: return "March";
          case 4: return "April";
          case 5: return "May";
          case 6: return "June";
          case 7: return "July";
          case 8: return "August";
          case 9: return "September";
          case 10: return "October";
          case 11: return "November";
          default: return "December";
        }
      }
    }

    private void InitDays()
    {
      DateTime d = dt;
      // Steps back to the first of the month, then to the Monday of that week. DayOfWeek counts
      // Sunday as 0, so a month whose 1st is a Friday (5) moves back 4 days into the previous
      // month.
      d = d.AddDays(1 - d.Day);
      d = d.AddDays(1 - (int)d.DayOfWeek);
      // Landing in the same month means the 1st was a Monday (offset 0) or a Sunday (offset +1
      // lands on the 2nd). Going back a week keeps the 1st on screen, so at least one day of the
      // previous month always leads the grid.
      if (d.Month == dt.Month)
        d = d.AddDays(-7);
      // Fills 42 days row by row into [column, row]; days outside dt's month get the inactive
      // colour.
      for (int i = 0; i < 6; i++)
        for (int j = 0; j < 7; j++)
        {
          Color cor = (d.Month != dt.Month ? textInactiveColor : textColor);
          days[j, i] = new CalendarDay(d, cor); d = d.AddDays(1);
        }
    }

    private void DiaDaSemanaInit()
    {
      DiaDaSemana[0] = "Mon"; DiaDaSemana[1] = "Tue"; DiaDaSemana[2] = "Wed";
      DiaDaSemana[3] = "Thu"; DiaDaSemana[4] = "Fri"; DiaDaSemana[5] = "Sat"; DiaDaSemana[6] = "Sun";
    }

    /// <summary>
    /// The colour properties repaint on change because Paint reads these fields directly.
    /// </summary>
    public Color TitleBackColor
    {
      get { return titleBackColor; }
      set
      {
        titleBackColor = value;
        this.Invalidate();
      }
    }

    public Color TitleForeColor
    {
      get { return titleForeColor; }
      set
      {
        titleForeColor = value;
        this.Invalidate();
      }
    }

    public Color TextColor
    {
      get { return textColor; }
      set
      {
        textColor = value;
        this.Invalidate();
      }
    }

    public Color TextInactiveColor
    {
      get { return textInactiveColor; }
      set
      {
        textInactiveColor = value;
        this.Invalidate();
      }
    }

    public Color SelectColor
    {
      get { return selectColor; }
      set
      {
        selectColor = value;
        this.Invalidate();
      }
    }

    public Color SelectTextColor
    {
      get { return selectTextColor; }
      set
      {
        selectTextColor = value;
        this.Invalidate();
      }
    }
    /// <summary>
    /// Font, Size, the size limits and Dock pass straight through to the base control but are
    /// hidden from the designer's property grid.
    /// </summary>
    [Browsable(false)]
    public override Font Font
    {
      get
      {
        return base.Font;
      }
      set
      {
        base.Font = value;
      }
    }
    [Browsable(false)]
    public new Size Size
    {
      get
      {
        return base.Size;
      }
      set
      {
        base.Size = value;
      }
    }
    [Browsable(false)]
    public override Size MaximumSize
    {
      get
      {
        return base.MaximumSize;
      }
      set
      {
        base.MaximumSize = value;
      }
    }
    [Browsable(false)]
    public override Size MinimumSize
    {
      get
      {
        return base.MinimumSize;
      }
      set
      {
        base.MinimumSize = value;
      }
    }
    [Browsable(false)]
    public override DockStyle Dock
    {
      get
      {
        return base.Dock;
      }
      set
      {
        base.Dock = value;
      }
    }
    /// <summary>
    /// Moves the view to d's month and selects that one day, then raises DateChanged. It writes the
    /// fields directly rather than going through the DateStart and DateEnd setters; with both ends
    /// set to the same day, start is not after end.
    /// </summary>
    public void SetDate(DateTime d)
    {
      dt = d;
      dateStart = d;
      dateEnd = d;
      this.Invalidate();
      if (onDateChanged != null)
        onDateChanged(this, new System.EventArgs());
    }

    private System.ComponentModel.IContainer components = null;

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.SuspendLayout();
      // 
      // MonthCalendar
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.Name = "MonthCalendar";
      this.Size = new System.Drawing.Size(192, 175);
      this.ResumeLayout(false);

    }
    #endregion
  }
}
