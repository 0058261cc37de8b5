#!/usr/bin/env bash
# Stand-in for a disk drive: makes a small ext4 image (no reserved blocks, no journal, an inode
# per block) and loop-mounts it (as root) at a folder, which the erase algorithms take as the drive.
# Usage: stubs/drive.sh IMAGE FOLDER [SIZE_MB]     To take it away: umount FOLDER
set -eu
image=$1 folder=$2 size=${3:-4}
truncate -s 0 "$image"
truncate -s "${size}M" "$image"
mkfs.ext4 -q -F -b 4096 -m 0 -O ^has_journal -i 4096 "$image"
mkdir -p "$folder"
mount -o loop "$image" "$folder"
