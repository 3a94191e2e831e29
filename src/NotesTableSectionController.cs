/*
 * Manages one TableSection of note cells inside a TableView. It indexes each note's cell and data
 * by note id, and keeps the section in the table root only while it holds at least one note. Init
 * must run first, because every path that refreshes visibility reads _myTable. NotesOnAppear
 * applies the action left pending in RenmeRenNotes statics, and AddNoteView and RemoveNoteView
 * change single rows.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace ObteMex
{
    public class NotesTableSectionController
    {
        private TableSection _myTableSection;
        private TableView _myTable;

        /// <summary>
        /// Guards only NotesOnAppear. AddNoteView or RemoveNoteView called before Init throws on
        /// the null section or table.
        /// </summary>
        private bool ready = false;

        private Dictionary<int, ViewCell> IndexedNoteViews = new Dictionary<int, ViewCell>();
        private Dictionary<int, NoteDataObject> IndexedNoteDataObjects = new Dictionary<int, NoteDataObject>();

        public NotesTableSectionController()
        {
        }

        public void Init(TableSection tableSection, TableView tableView)
        {
            _myTableSection = tableSection;
            _myTable = tableView;
            ready = true;

            RefreshTableVisible();
        }

        /// <summary>
        /// Does not refresh visibility, so the emptied section stays in the root until the next
        /// refresh.
        /// </summary>
        public void InitClear()
        {
            IndexedNoteViews.Clear();
            IndexedNoteDataObjects.Clear();
            this._myTableSection.Clear();
        }

        public bool HasNote(int id) => IndexedNoteViews.ContainsKey(id);

        /// <summary>
        /// Applies the pending add, update or delete left in RenmeRenNotes by the note editor, then
        /// clears it. A delete or update for a note this section does not show is left pending.
        /// </summary>
        public void NotesOnAppear(bool canAdd = true)
        {
            if (!ready)
            {
                return;
            }

            if (RenmeRenNotes.actionObject != null)
            {
                bool trigger = false;

                // An add is applied whether or not the id is already shown; a shown id is replaced
                // in place. With canAdd false, a pending add is neither applied nor cleared.
                if (RenmeRenNotes.ToDo == RenmeRenNotes.ActionOnAppear.add && canAdd)
                {
                    AddNoteView(RenmeRenNotes.actionObject);
                    trigger = true;
                }
                else if (IndexedNoteViews.ContainsKey(RenmeRenNotes.actionObject.id))//update or delete
                {
                    switch (RenmeRenNotes.ToDo)
                    {
                        case RenmeRenNotes.ActionOnAppear.delete:
                            RemoveNoteView(RenmeRenNotes.actionObject.id);
                            trigger = true;
                            break;
                        case RenmeRenNotes.ActionOnAppear.update:
                            AddNoteView(RenmeRenNotes.actionObject);
                            trigger = true;
                            break;
                    }
                }

                if (trigger)
                {
                    RenmeRenNotes.NotifyActionCompleted();
                }
                
            }

            

            RefreshTableVisible();
        }
        /// <summary>
        /// A new id is appended at the end. An existing id is rebuilt at the same position: with
        /// cells for notes [5, 9, 12], updating 9 removes index 1 and inserts the new cell back at
        /// index 1.
        /// </summary>
        public void AddNoteView(NoteDataObject ndo)
        {
            if (!IndexedNoteViews.ContainsKey(ndo.id))
            {
                IndexedNoteViews.Add(ndo.id, ndo.GenView());
                IndexedNoteDataObjects.Add(ndo.id, ndo);
                this._myTableSection.Add(IndexedNoteViews[ndo.id]);
            }
            else
            {
                // The index is read before removal, so the replacement lands where the old cell
                // was.
                var indexPos = this._myTableSection.IndexOf(IndexedNoteViews[ndo.id]);
                IndexedNoteViews.Remove(ndo.id);
                this._myTableSection.RemoveAt(indexPos);
                IndexedNoteDataObjects[ndo.id] = ndo;
                IndexedNoteViews.Add(ndo.id, ndo.GenView());
                this._myTableSection.Insert(indexPos, IndexedNoteViews[ndo.id]);
            }

            RefreshTableVisible();
        }

        public void RemoveNoteView(int noteId)
        {
            if (IndexedNoteViews.ContainsKey(noteId))
            {
                this._myTableSection.Remove(IndexedNoteViews[noteId]);
                IndexedNoteViews.Remove(noteId);
                IndexedNoteDataObjects.Remove(noteId);

                RefreshTableVisible();
            }
        }
        /// <summary>
        /// At most one branch runs: after the first removes the section, the count is still below
        /// one, so the second test fails.
        /// </summary>
        private void RefreshTableVisible()
        {
            if (IndexedNoteViews.Count < 1 && _myTable.Root.Contains(_myTableSection))
            {
                _myTable.Root.Remove(_myTableSection);
            }
            if (IndexedNoteViews.Count > 0 && !_myTable.Root.Contains(_myTableSection))
            {
                _myTable.Root.Add(_myTableSection);
            }
        }
    }
}
