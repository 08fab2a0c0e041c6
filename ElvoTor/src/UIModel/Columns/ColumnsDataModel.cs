/*
 * Keeps the column list for one ColumnsSection, a map from PropertyInfo to string collections, and
 * three values (IsReordering, OldIndex, NewIndex). Callers set and read those three values; the
 * class itself never changes them. GetFieldInfo looks fields up by 1-based position.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;

namespace ElvoTor.UIModel.Columns;

public class ColumnsDataModel
{
    private ColumnsSection mVisualCollection;
    private ObservableCollection<ColumnsInformation> mFieldsList;
    private bool mIsReordering;
    private int mOldIdx;
    private int mNewIdx;
    private Dictionary<PropertyInfo, ObservableCollection<string>> mFieldsAfected;

    public ColumnsDataModel()
    {
        mVisualCollection = ColumnsSection.Unknown;
        mFieldsList = [];
        mFieldsAfected = [];
    }

    public ColumnsDataModel(ColumnsSection collection)
    {
        mVisualCollection = collection;
        mFieldsList = [];
        mFieldsAfected = [];
    }

    /// <summary>
    /// Stores the given collection itself rather than a copy, so later changes made through either
    /// reference show up in Fields.
    /// </summary>
    public ColumnsDataModel(ColumnsSection collection, ObservableCollection<ColumnsInformation> fields)
    {
        mVisualCollection = collection;
        mFieldsList = fields;
        mFieldsAfected = [];
    }

    public Dictionary<PropertyInfo, ObservableCollection<string>> FieldsAfected
    {
        get => mFieldsAfected;
        set => mFieldsAfected = value;
    }

    public ColumnsSection Collection => mVisualCollection;
    public ObservableCollection<ColumnsInformation> Fields => mFieldsList;

    public int GetNumFields()
    {
        return mFieldsList.Count;
    }

    /// <summary>
    /// The index is 1-based: 1 returns the first entry. With three fields, 0 maps to -1 and 4 maps
    /// to 3, so the indexer throws and the method returns null instead.
    /// </summary>
    public ColumnsInformation GetFieldInfo(int index)
    {
        try
        {
            return mFieldsList[index - 1];
        }
        catch (ArgumentOutOfRangeException)
        {
            return null;
        }
    }

    public bool IsReordering
    {
        get => mIsReordering;
        set => mIsReordering = value;
    }

    public int OldIndex
    {
        get => mOldIdx;
        set => mOldIdx = value;
    }

    public int NewIndex
    {
        get => mNewIdx;
        set => mNewIdx = value;
    }
}
