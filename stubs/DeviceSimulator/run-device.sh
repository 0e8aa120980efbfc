#!/bin/sh
# Stands in for a device on a serial port: makes a pty pair in the current folder (COM3 for the
# code, DEV for the device) and runs the device simulator on DEV with the given table.
# Usage: run-device.sh [table]   (default: pumpcontrol.txt beside this script)
# The code's side then runs with LD_PRELOAD=<this folder>/libptyshim.so so that SerialPort opens COM3
# (its port list shows it as /dev/ttyS-COM3).
here=$(cd "$(dirname "$0")" && pwd)
rm -f COM3 DEV
socat pty,raw,echo=0,link=COM3 pty,raw,echo=0,link=DEV &
socat_pid=$!
while [ ! -e DEV ] || [ ! -e COM3 ]; do sleep 0.1; done
mono "$here/DeviceSimulator.exe" DEV "${1:-$here/pumpcontrol.txt}" &
sim_pid=$!
trap 'kill $sim_pid $socat_pid 2>/dev/null' EXIT INT TERM
wait $sim_pid
