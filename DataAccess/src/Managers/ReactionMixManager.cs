/*
 * Deletes a reaction mix after removing its channels.
 */
using System;
using DataAccess.Entities;
using CommonLib;

namespace DataAccess.Managers
{
    public class ReactionMixManager
    {
        /// <summary>
        /// Channels are removed before the mix. Errors are wrapped and rethrown.
        /// </summary>
        public static void Remove(long idReactionMix)
        {
            try
            {
                Clear(idReactionMix);
                ReactionMix.Delete(o => o.Id == idReactionMix);
            }

            catch (Exception e)
            {
                throw new CommonLib.UnknownException(e);
            }
        }

        /// <summary>
        /// Deletes only the mix's channels and leaves the mix row. Unlike Remove, it has no try
        /// block, so errors reach the caller unwrapped.
        /// </summary>
        public static void Clear(long idReactionMix)
        {
            Channel.Delete(o => o.IdReactionMix == idReactionMix);
        }
    }
}
