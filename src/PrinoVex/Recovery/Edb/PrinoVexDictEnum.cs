/*
 * Enumerates key/value pairs across an array of dictionaries as one sequence, moving to the next
 * dictionary when the current enumerator runs out. Current returns the last pair as a boxed
 * KeyValuePair. Reset, Clear and Remove walk the array from the start and stop at the first null
 * slot. Clear also empties the ArrayList at the same index when the second constructor supplied
 * that parallel array.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlTypes;
using log4net;

namespace PrinoVex.Recovery.Edb
{
    internal class PrinoVexDictEnum<TKey, TValue> : IEnumerator
    {
        #region Members
        KeyValuePair<TKey, TValue> m_CurrentElement;
        internal IEnumerator<KeyValuePair<TKey, TValue>> m_IEnum;
        internal Dictionary<TKey, TValue>[] m_DictArrList;
        /// <summary>
        /// Index of the dictionary whose enumerator is in m_IEnum.
        /// </summary>
        internal int m_iCurrentdict;
        /// <summary>
        /// Parallel array indexed like m_DictArrList; only Clear uses it.
        /// </summary>
        internal  ArrayList[] m_arlArrayList;

        private static log4net.ILog m_objLogFile = log4net.LogManager.GetLogger("PrinoVexDictEnum");


        #endregion

        #region Constructor
        public PrinoVexDictEnum(Dictionary<TKey, TValue>[] p_dictArray)
        {
            m_DictArrList = p_dictArray;
            m_iCurrentdict = 0;
        }
        public PrinoVexDictEnum(Dictionary<TKey, TValue>[] p_dictArray, ArrayList[] p_arlLocalkeys)
        {
            m_DictArrList = p_dictArray;
            m_iCurrentdict = 0;
            m_arlArrayList = p_arlLocalkeys;
        }
        #endregion

        #region Public Properties
        public object Current
        {
            get { return m_CurrentElement; }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Example with [{a}, {}, {b}]: the first call yields a; the next call fails on the first
        /// dictionary, moves to index 1, which is empty, then to index 2, which yields b; a third
        /// call returns false. After the last dictionary the loop condition fails, so later calls
        /// keep returning false and Current keeps the last pair. Null slots are skipped inside the
        /// loop, and any exception is logged at debug level and returns false.
        /// </summary>
        public bool MoveNext()
        {
            bool blnReturn = false;
            try
            {
                if (m_IEnum == null
                    && m_DictArrList.Length > 0)
                    m_IEnum = m_DictArrList[m_iCurrentdict].GetEnumerator();
                blnReturn = m_IEnum.MoveNext();

                while (!blnReturn && (m_DictArrList.Length - m_iCurrentdict) > 1)
                {
                    m_iCurrentdict++;
                    if (m_DictArrList[m_iCurrentdict] != null)
                    {
                        m_IEnum = m_DictArrList[m_iCurrentdict].GetEnumerator();
                        blnReturn = m_IEnum.MoveNext();
                    }
                }

                if (blnReturn)
                    m_CurrentElement = m_IEnum.Current;
            }
            catch (Exception ex)
            {
                m_objLogFile.Debug(ex.Message);
                m_objLogFile.Debug(ex.StackTrace);
            }
            return blnReturn;
        }

        /// <summary>
        /// Ends with the index back at 0 and a fresh enumerator on the first dictionary, so the
        /// next MoveNext starts from the beginning.
        /// </summary>
        public void Reset()
        {
            try
            {
                for (int icounter = 0; icounter < m_DictArrList.Length; icounter++)
                {
                    if (m_DictArrList[icounter] == null)
                        break;

                    if (m_DictArrList[icounter].Count != 0 && m_DictArrList[icounter] != null)
                    {
                        m_IEnum = m_DictArrList[icounter].GetEnumerator();
                        m_IEnum.Reset();
                    }
                }
                m_iCurrentdict = 0;
                if (m_DictArrList.Length > 0 && m_DictArrList[0] != null)
                    m_IEnum = m_DictArrList[0].GetEnumerator();
            }
            catch (Exception ex)
            {
                m_objLogFile.Debug(ex.Message);
                m_objLogFile.Debug(ex.StackTrace);
            }
        }

        /// <summary>
        /// Empties dictionaries and matching ArrayLists up to the first null dictionary; slots
        /// after that are left as they are.
        /// </summary>
        public void Clear()
        {
            try
            {
                for (int icounter = 0; icounter < m_DictArrList.Length; icounter++)
                {
                    if (m_DictArrList[icounter] == null)
                        break;
                    m_DictArrList[icounter].Clear();
                    if (m_arlArrayList != null)
                        m_arlArrayList[icounter].Clear();
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Debug(ex.Message);
                m_objLogFile.Debug(ex.StackTrace);
            }
        }

        /// <summary>
        /// Stops at the first dictionary that held the key, so a copy of the same key in a later
        /// dictionary is kept.
        /// </summary>
        public bool Remove(TKey key)
        {
            bool blnReturn = false;
            try
            {
                for (int icounter = 0; icounter < m_DictArrList.Length; icounter++)
                {
                    if (m_DictArrList[icounter] == null)
                        break;
                    blnReturn = m_DictArrList[icounter].Remove(key);
                    if (blnReturn)
                        break;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Debug(ex.Message);
                m_objLogFile.Debug(ex.StackTrace);
                return false;
            }
            return blnReturn;
        }


        #endregion
    }
}
